/*
 * Builds the persons-with-printed-publications report from a Word template with Spire.Doc and
 * writes it as one file. One copy of the template is loaded or appended for each field service
 * group, or for a single "Everyone" group when not grouping. Its placeholders are replaced with
 * localized labels, and one table row is added for each matching person. Progress is reported
 * through the shared WaitingProgressPercent as rows are written, and the document is saved once at
 * the end in the requested format. Any exception is passed to HandlePrintingException and turns
 * the result into false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class PersonsWithPrintedPublicationsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Class constructor to initialize the JWSchedulerDataObject property.
        /// </summary>
        /// <param name="jWSchedulerDataObject"></param>
        public PersonsWithPrintedPublicationsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// This adds objects for the persons with printed publications report using the provided data and saves the report with the configured name format
        /// </summary>
        /// <param name="groupByFieldServiceGroup">Flag to indicate whether to group the results by Field Service Group</param>
        /// <param name="nameFormat">Value representing the format for person's names</param>
        /// <param name="templateFilePath">Path to the template file to use to generate the report</param>
        /// <param name="outputFile">Path to the output file for this report</param>
        /// <param name="fileFormat">Value representing the file format for this report</param>
        /// <returns>True if successful in generating report else false</returns>
        public bool SaveSchedule(bool groupByFieldServiceGroup, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // The progress step is 100 divided by the number of PersonsListHere entries with
                // KingdomHallKey set, so 40 such persons gives 2.5 per row. Rows are filtered on
                // other flags, so the total reached can differ from 100. With no such person the
                // floating-point division gives positive infinity rather than throwing.
                double incrementValue = 100d / JWSchedulerDataObject.PersonsListHere.Count(x => x.KingdomHallKey);

                //prepare new document that will contain all groups
                Document document = new Document();
                // The style is built against the first Document object but is only registered
                // after the template is loaded for the first group. Later groups reuse it by name
                // through ApplyStyle.
                ParagraphStyle tickStyleTop = new ParagraphStyle(document);
                tickStyleTop.Name = "tickStyle";
                tickStyleTop.CharacterFormat.FontName = "Wingdings";
                tickStyleTop.CharacterFormat.FontSize = 12f;
                tickStyleTop.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

                // Get the total number of iterations (Field service group count or value 1 when not grouping)
                var fieldServiceGroups = JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned;
                // When not grouping, a single pseudo-group with ID -1 is used, which the person
                // filter below treats as matching every field service group.
                if (!groupByFieldServiceGroup)
                    fieldServiceGroups = new System.Collections.Generic.List<FieldServiceGroup>()
                    {
                        new FieldServiceGroup()
                        {
                            ID = -1,
                            Name = JWSchedulerDataObject.CongregationLanguageUI.Everyone
                        }
                    };

                // Incremented once per group, this count both chooses between loading and
                // appending the template and indexes the section whose table is filled. That
                // relies on each template copy adding exactly one section.
                int sectionCount = 0;

                // go through each Field Service Group
                foreach (var group in fieldServiceGroups)
                {
                    // If first iteration then load from template, else use inserting text
                    if (sectionCount == 0)
                    {
                        // Only the first group loads the template; every later group appends
                        // another copy to the same document.
                        document.LoadFromFile(templateFilePath);
                        document.Styles.Add(tickStyleTop);
                    }
                    else
                    {
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    // Replace works on the whole document, but placeholders in earlier sections
                    // were already replaced, so only the newly added template copy still matches.
                    // The two true arguments make the match case-sensitive and whole-word.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonsWithPrintedPublications, true, true);
                    document.Replace("<GROUP>", group.Name, true, true);
                    document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    document.Replace("<PRINTED_WATCHTOWER>", JWSchedulerDataObject.CongregationLanguageUI.PrintedStudyWatchtower, true, true);
                    document.Replace("<PRINTED_MEETING_WORKBOOK>", JWSchedulerDataObject.CongregationLanguageUI.PrintedMeetingWorkbook, true, true);
                    document.Replace("<LARGE_PRINT>", JWSchedulerDataObject.CongregationLanguageUI.LargePrint, true, true);
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // The second table of the current section holds the person list. Its row 0 is
                    // the header and row 1 is an empty row that the template provides.
                    var firstTable = document.Sections[sectionCount].Tables[1] as Table;

                    int rowCount = 1;

                    // A person is listed only if they are in this group (or the group ID is -1)
                    // and have PrintedStudyWatchtower or PrintedMeetingWorkbook set. A person with
                    // only a large-print flag and neither base flag is left out. Rows are sorted
                    // by FullNameReverse. A group with no matches still keeps its section, with an
                    // empty first row.
                    foreach (var personWithAssignment in JWSchedulerDataObject.PersonsListHere.Where(x => (group.ID == -1 || x.FieldServiceGroupID == group.ID) && (x.PrintedStudyWatchtower || x.PrintedMeetingWorkbook)).OrderBy(x => x.FullNameReverse))
                    {
                        // The progress value grows once for each listed person, not once for each
                        // group.
                        JWSchedulerDataObject.WaitingProgressPercent += incrementValue;

                        // Get the person's name
                        var personsName = JWSchedulerDataObject.GetPersonName(personWithAssignment.PersonID, nameFormat);

                        // First row is an existing empty row
                        if (rowCount == 1)
                        {
                            // The first person fills the paragraphs already present in the
                            // template's empty row instead of adding a new row.
                            firstTable.Rows[rowCount].Cells[0].Paragraphs[0].Text = personsName;

                            // Each publication marks exactly one of its two columns. Cells 1 and 3
                            // are the standard print columns and cells 2 and 4 the large print
                            // ones. A person with both PrintedStudyWatchtower and
                            // PrintedStudyWatchtowerLarge set gets the mark only in cell 2.
                            if (personWithAssignment.PrintedStudyWatchtower && !personWithAssignment.PrintedStudyWatchtowerLarge)
                            {
                                firstTable.Rows[rowCount].Cells[1].Paragraphs[0].ApplyStyle(tickStyleTop.Name);
                                firstTable.Rows[rowCount].Cells[1].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedStudyWatchtowerLarge)
                            {
                                firstTable.Rows[rowCount].Cells[2].Paragraphs[0].ApplyStyle(tickStyleTop.Name);
                                firstTable.Rows[rowCount].Cells[2].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedMeetingWorkbook && !personWithAssignment.PrintedMeetingWorkbookLarge)
                            {
                                firstTable.Rows[rowCount].Cells[3].Paragraphs[0].ApplyStyle(tickStyleTop.Name);
                                firstTable.Rows[rowCount].Cells[3].Paragraphs[0].AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedMeetingWorkbookLarge)
                            {
                                firstTable.Rows[rowCount].Cells[4].Paragraphs[0].ApplyStyle(tickStyleTop.Name);
                                firstTable.Rows[rowCount].Cells[4].Paragraphs[0].AppendText('ü'.ToString());
                            }
                        }

                        // Add new rows after first row
                        else
                        {
                            // AddRow(true) appends a row that copies the previous row's format.
                            // Each cell's text then goes into a newly added paragraph, with the
                            // name left-aligned.
                            firstTable.AddRow(true);

                            var nameParagraph = firstTable.Rows[rowCount].Cells[0].AddParagraph();
                            nameParagraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            nameParagraph.Text = personsName;

                            if (personWithAssignment.PrintedStudyWatchtower && !personWithAssignment.PrintedStudyWatchtowerLarge)
                            {
                                var watchtowerParagraph = firstTable.Rows[rowCount].Cells[1].AddParagraph();
                                watchtowerParagraph.ApplyStyle(tickStyleTop.Name);
                                watchtowerParagraph.AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedStudyWatchtowerLarge)
                            {
                                var watchtowerLargeParagraph = firstTable.Rows[rowCount].Cells[2].AddParagraph();
                                watchtowerLargeParagraph.ApplyStyle(tickStyleTop.Name);
                                watchtowerLargeParagraph.AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedMeetingWorkbook && !personWithAssignment.PrintedMeetingWorkbookLarge)
                            {
                                var meetingWorkbookParagraph = firstTable.Rows[rowCount].Cells[3].AddParagraph();
                                meetingWorkbookParagraph.ApplyStyle(tickStyleTop.Name);
                                meetingWorkbookParagraph.AppendText('ü'.ToString());
                            }

                            if (personWithAssignment.PrintedMeetingWorkbookLarge)
                            {
                                var meetingWorkbookLargeParagraph = firstTable.Rows[rowCount].Cells[4].AddParagraph();
                                meetingWorkbookLargeParagraph.ApplyStyle(tickStyleTop.Name);
                                meetingWorkbookLargeParagraph.AppendText('ü'.ToString());
                            }
                        }

                        rowCount++;
                    }

                    // Moving to the next section index here keeps the table lookup in step with
                    // the template copy appended for the next group.
                    sectionCount++;
                }

                // Save to outputfile provided in format provided
                if (fileFormat == ReportFileFormats.Word)
                {
                    // All groups are saved together in one file. A format value other than these
                    // four saves nothing but still returns true.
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
                    // For Image, every page is rendered as a metafile, CombinePageImages merges
                    // the pages, and the result is written as a single PNG.
                    HelperMethods.CombinePageImages(document.SaveToImages(Spire.Doc.Documents.ImageType.Metafile)).Save(outputFile, ImageFormat.Png);
                }

                // The document is closed only on the success path; an exception before this point
                // skips it.
                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading, filling or saving is reported through the program UI,
                // and the method returns false instead of rethrowing.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
