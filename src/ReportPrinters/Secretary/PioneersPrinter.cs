/*
 * Builds a one-month pioneer listing from a Word template and saves it as Word, PDF, XPS or a PNG
 * image. The printer keeps the shared data object passed to its constructor. SaveSchedule loads
 * the template and swaps placeholder tokens for localized labels. It then fills four tables in the
 * first section from PersonsListHere and PublisherReportsList: auxiliary pioneers, regular
 * pioneers, special pioneers and field missionaries. Empty special and missionary tables are
 * dropped before saving, and any exception is passed to a shared handler so the method returns
 * false instead of throwing.
 */
using Spire.Doc;
using Spire.Doc.Documents;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    /// <summary>
    /// SaveSchedule reads this class's only field and never assigns it, so one instance can produce
    /// several reports from whatever the data object holds at each call.
    /// </summary>
    class PioneersPrinter
    {
        /// <summary>
        /// Supplies the people, publisher reports, localized labels, culture, date settings and UI
        /// handle used while printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public PioneersPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Expects JWSchedulerDataObject.PersonsListHere to be updated before running this!
        /// </summary>
        public bool SaveSchedule(Month month, bool showDetails, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Spire.Doc.Document();
                // The template must have at least five tables in section 0, because indexes 1 to 4
                // are read below. In each of those tables, row 0 is a header and row 1 is a data
                // row that gets filled in place.
                document.LoadFromFile(templateFilePath);

                // Each Replace call passes caseSensitive and wholeWord as true, so the tokens must
                // appear in the template exactly as written here.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.Pioneers, true, true);
                // Renders the selected month as a full month name plus a four-digit year, in the
                // congregation's culture rather than the machine's.
                document.Replace("<DATE>", month.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.Months, true, true);
                document.Replace("<START_DATE>", JWSchedulerDataObject.CongregationLanguageUI.StartDate, true, true);
                document.Replace("<LAST_PIONEER_SCHOOL>", JWSchedulerDataObject.CongregationLanguageUI.LastPioneerSchool, true, true);

                document.Replace("<AUXILIARY_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers, true, true);
                document.Replace("<REGULAR_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers, true, true);
                document.Replace("<SPECIAL_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers, true, true);
                document.Replace("<FIELD_MISSIONARIES>", JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaries, true, true);

                // The printed timestamp uses the current local time and the user's DateFormat
                // setting, not the congregation culture.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Auxiliary Pioneers
                {
                    // i is both the person counter and the target row index. Row 1 already exists
                    // in the template, so later people go into appended rows 2, 3 and so on.
                    int i = 1;
                    Table table0 = document.Sections[0].Tables[1] as Table;
                    // A person qualifies if marked as a continuous auxiliary pioneer, or if they
                    // have a report flagged AP whose calendar day equals the selected month's
                    // date. The query is deferred, so it is evaluated here for the loop and again
                    // by Count below. Someone meeting both conditions is still listed once.
                    var auxiliaryPioneers = JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer || JWSchedulerDataObject.PublisherReportsList.Any(y => y.PersonID == x.PersonID && y.Date.Date == month.Date.Date && y.AP == true));
                    foreach (Person person in auxiliaryPioneers)
                    {
                        // The infirm suffix is added first; a continuous marker is appended after
                        // it when it applies.
                        string name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + (person.InfirmRP ? " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")" : "");
                        if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
                        {
                            name += " (" + JWSchedulerDataObject.CongregationLanguageUI.Continuous + ")";
                        }
                        string months = "";
                        // Collects at most 12 AP reports on or before the selected date, newest
                        // first. The result is a list of months, not a count of reports within a
                        // year.
                        foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date <= month.Date.Date && x.PersonID == person.PersonID && x.AP == true).OrderByDescending(x => x.Date).Take(12))
                        {
                            months += report.Date.ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo) + ", ";
                        }
                        // Strips the trailing separator. For example, two reports build "A, B, "
                        // and this turns it into "A, B". With no reports the string stays empty.
                        months = months.TrimEnd(' ').TrimEnd(',');

                        // The first person overwrites the first paragraph of the existing template
                        // row. Anyone after that needs a new row, because row i does not exist
                        // until AddRow creates it.
                        if (i == 1)
                        {
                            table0.Rows[1].Cells[0].Paragraphs[0].Text = name;
                            table0.Rows[1].Cells[1].Paragraphs[0].Text = months;
                        }
                        else
                        {
                            // AddRow(true) copies the formatting of the last row. Since rows 0 to
                            // i-1 already exist, the new row is Rows[i]. Its cells start empty, so
                            // text goes into freshly added paragraphs.
                            table0.AddRow(true);
                            table0.Rows[i].Cells[0].AddParagraph().Text = name;
                            table0.Rows[i].Cells[1].AddParagraph().Text = months;
                        }
                        i++;
                    }
                    // The count comes from the same filter as the rows, so it matches the number
                    // of listed people.
                    document.Replace("<AUXILIARY_PIONEERS_COUNT>", auxiliaryPioneers.Count().ToString(), true, true);
                    // Hiding details drops the months column from every row, including the header,
                    // leaving just the names.
                    if (showDetails == false)
                    {
                        for (int j = 0; j < table0.Rows.Count; j++)
                        {
                            table0.Rows[j].Cells.RemoveAt(1);
                        }
                    }
                }

                // Regular Pioneers
                {
                    int i = 1;
                    // The regular, special and missionary tables share a three-column layout:
                    // name, start date and last pioneer school date.
                    Table table1 = document.Sections[0].Tables[2] as Table;
                    foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer))
                    {
                        string name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + (person.InfirmRP ? " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")" : "");

                        if (i == 1)
                        {
                            table1.Rows[1].Cells[0].Paragraphs[0].Text = name;

                            // A missing date leaves its cell with whatever text the template row
                            // already holds.
                            if (person.DateOfRP.HasValue)
                            {
                                table1.Rows[1].Cells[1].Paragraphs[0].Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table1.Rows[1].Cells[2].Paragraphs[0].Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        else
                        {
                            table1.AddRow(true);
                            table1.Rows[i].Cells[0].AddParagraph().Text = name;
                            if (person.DateOfRP.HasValue)
                            {
                                table1.Rows[i].Cells[1].AddParagraph().Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table1.Rows[i].Cells[2].AddParagraph().Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        i++;
                    }
                    // The filter is run again purely for counting; it matches the loop above
                    // because the list is not changed in between.
                    document.Replace("<REGULAR_PIONEERS_COUNT>", JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer).Count().ToString(), true, true);
                    if (showDetails == false)
                    {
                        for (int j = 0; j < table1.Rows.Count; j++)
                        {
                            // Column 2 is removed before column 1. Removing 1 first would shift
                            // column 2 down to index 1, and RemoveAt(2) would then point past the
                            // end of a row that has only two cells left.
                            table1.Rows[j].Cells.RemoveAt(2);
                            table1.Rows[j].Cells.RemoveAt(1);
                        }
                    }
                }
                // Special Pioneers
                {
                    int i = 1;
                    // Special pioneers reuse the regular pioneer layout, with DateOfRP shown as
                    // the start date.
                    Table table2 = document.Sections[0].Tables[3] as Table;
                    foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer))
                    {
                        string name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + (person.InfirmRP ? " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")" : "");

                        if (i == 1)
                        {
                            table2.Rows[1].Cells[0].Paragraphs[0].Text = name;

                            if (person.DateOfRP.HasValue)
                            {
                                table2.Rows[1].Cells[1].Paragraphs[0].Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table2.Rows[1].Cells[2].Paragraphs[0].Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        else
                        {
                            table2.AddRow(true);
                            table2.Rows[i].Cells[0].AddParagraph().Text = name;
                            if (person.DateOfRP.HasValue)
                            {
                                table2.Rows[i].Cells[1].AddParagraph().Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table2.Rows[i].Cells[2].AddParagraph().Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        i++;
                    }
                    // The token stays in the text even if the table itself is removed further
                    // down; only this table's contents are tied to the count.
                    document.Replace("<SPECIAL_PIONEERS_COUNT>", JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).Count().ToString(), true, true);
                    if (showDetails == false)
                    {
                        for (int j = 0; j < table2.Rows.Count; j++)
                        {
                            table2.Rows[j].Cells.RemoveAt(2);
                            table2.Rows[j].Cells.RemoveAt(1);
                        }
                    }
                }
                // Field Missionaries
                {
                    int i = 1;
                    // Field missionaries use the same three columns and row-filling scheme as the
                    // two tables above.
                    Table table3 = document.Sections[0].Tables[4] as Table;
                    foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary))
                    {
                        string name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + (person.InfirmRP ? " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")" : "");

                        if (i == 1)
                        {
                            table3.Rows[1].Cells[0].Paragraphs[0].Text = name;

                            if (person.DateOfRP.HasValue)
                            {
                                table3.Rows[1].Cells[1].Paragraphs[0].Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table3.Rows[1].Cells[2].Paragraphs[0].Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        else
                        {
                            table3.AddRow(true);
                            table3.Rows[i].Cells[0].AddParagraph().Text = name;
                            if (person.DateOfRP.HasValue)
                            {
                                table3.Rows[i].Cells[1].AddParagraph().Text = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                            if (person.DateOfPioneerSchool.HasValue)
                            {
                                table3.Rows[i].Cells[2].AddParagraph().Text = person.DateOfPioneerSchool.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            }
                        }
                        i++;
                    }
                    document.Replace("<FIELD_MISSIONARIES_COUNT>", JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary).Count().ToString(), true, true);
                    if (showDetails == false)
                    {
                        // As with the other detailed tables, the higher column index is removed
                        // first so index 1 still names the original start date column.
                        for (int j = 0; j < table3.Rows.Count; j++)
                        {
                            table3.Rows[j].Cells.RemoveAt(2);
                            table3.Rows[j].Cells.RemoveAt(1);
                        }
                    }
                }
                // Remove special pioneers and missionaries if there weren't any
                if (JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary).Count() == 0)
                {
                    // The missionary table at index 4 is removed before the special pioneer table
                    // at index 3. If index 3 went first, the missionary table would slide down to
                    // index 3, and RemoveAt(4) would no longer point to it.
                    document.Sections[0].Tables.RemoveAt(4);
                }
                // The auxiliary and regular tables are always kept, even when empty, and then
                // their template row 1 keeps its original contents.
                if (JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).Count() == 0)
                {
                    document.Sections[0].Tables.RemoveAt(3);
                }
                // If the format matches none of these branches, nothing is written, but the
                // document is still closed and the method returns true.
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
                    // Only page 0 is rendered, so longer reports lose their later pages in image
                    // output. The image is written as PNG whatever the output file's extension is.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Callers learn of the failure only through the false return; the exception is not
                // rethrown.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
