/*
 * Fills a Word template with localized labels and two tables of local-needs data, then writes the
 * result as a document or an image. Save loads the template, swaps placeholder tokens for text
 * from the shared data object, and fills the second table of the first section with one row per
 * Living part marked as local needs. It then fills the third table with one row per stored local
 * need and its assignment, if it has one. The template must have at least three tables in its
 * first section, and each table to be filled must have a header row followed by one data row. Any
 * exception is passed to the shared printing error handler, and the caller gets false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    internal class LocalNeedsPrinter
    {
        /// <summary>
        /// Source of labels, settings, schedules and people for the report; it is set once in the
        /// constructor and only read after that.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        public LocalNeedsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the save branch for the format has run, and false if any step throws.
        /// The name format only affects how assignee names are written.
        /// </summary>
        public bool Save(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {

                Document document = new Document();

                document.LoadFromFile(templateFilePath);

                // The two true flags on Spire.Doc's Replace ask for case-sensitive, whole-word
                // matching of each token.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.LocalNeeds, true, true);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<LOCAL_NEEDS_SCHEDULE>", JWSchedulerDataObject.CongregationLanguageUI.ScheduledLocalNeeds, true, true);
                document.Replace("<LOCAL_NEEDS_PARTS>", JWSchedulerDataObject.CongregationLanguageUI.LocalNeedsParts, true, true);

                document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                document.Replace("<MINUTES>", JWSchedulerDataObject.CongregationLanguageUI.Minutes, true, true);
                document.Replace("<TITLE>", JWSchedulerDataObject.CongregationLanguageUI.Title, true, true);
                document.Replace("<SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.Speaker, true, true);
                // The printed stamp joins the label, a space and the current local time in the
                // configured long date format.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table;

                // Row 0 of this table is the header and row 1 is the template's sample row that
                // the first entry overwrites.
                table = document.Sections[0].Tables[1] as Table;

                // The next row index to write starts at 1 so the header is kept.
                int tr = 1;

                // Schedules are stored by their Monday date and sorted ascending. Each date is
                // converted to the congregation's midweek meeting day before it is shown, so one
                // week can yield up to three rows with the same date.
                foreach (var clmSchedule in JWSchedulerDataObject.CLMSchedulesList.OrderBy(x => x.Date))
                {
                    DateTime date = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject);

                    if (clmSchedule.Living1Type == (int)LivingTypes.LocalNeeds)
                    {
                        int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living1);

                        string title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, JW_Scheduler.UI_Objects.Enums.PartTypes.Living1);
                        string duration = clmSchedule.Living1Length.ToString();

                        string assignee = JWSchedulerDataObject.GetPersonName(personID, nameFormat);

                        // The first entry reuses the existing row 1 and writes into its first
                        // paragraph. Later entries append a row with AddRow(true) and add a new
                        // paragraph to each cell. Indexing by the counter is correct only if the
                        // table started with exactly two rows. With a header and a sample row, the
                        // count is 2, the counter is 2 after the first fill, and the appended row
                        // lands at index 2. If nothing matches, row 1 keeps whatever the template
                        // put there.
                        if (tr == 1)
                        {
                            table.Rows[tr].Cells[0].Paragraphs[0].Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].Paragraphs[0].Text = duration;
                            table.Rows[tr].Cells[2].Paragraphs[0].Text = title;
                            table.Rows[tr].Cells[3].Paragraphs[0].Text = assignee;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[tr].Cells[0].AddParagraph().Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].AddParagraph().Text = duration;
                            table.Rows[tr].Cells[2].AddParagraph().Text = title;
                            table.Rows[tr].Cells[3].AddParagraph().Text = assignee;
                        }

                        tr++;
                    }

                    // The same steps for the second Living part keep the within-week order as part
                    // 1, 2, 3.
                    if (clmSchedule.Living2Type == (int)LivingTypes.LocalNeeds)
                    {
                        int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living2);

                        string title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, JW_Scheduler.UI_Objects.Enums.PartTypes.Living2);
                        string duration = clmSchedule.Living2Length.ToString();

                        string assignee = JWSchedulerDataObject.GetPersonName(personID, nameFormat);

                        if (tr == 1)
                        {
                            table.Rows[tr].Cells[0].Paragraphs[0].Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].Paragraphs[0].Text = duration;
                            table.Rows[tr].Cells[2].Paragraphs[0].Text = title;
                            table.Rows[tr].Cells[3].Paragraphs[0].Text = assignee;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[tr].Cells[0].AddParagraph().Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].AddParagraph().Text = duration;
                            table.Rows[tr].Cells[2].AddParagraph().Text = title;
                            table.Rows[tr].Cells[3].AddParagraph().Text = assignee;
                        }

                        tr++;
                    }

                    // The third Living part is handled like the first two, using its own length
                    // and the Living3 part type.
                    if (clmSchedule.Living3Type == (int)LivingTypes.LocalNeeds)
                    {
                        int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living3);

                        string title = JWSchedulerDataObject.GetLocalNeedsTitle(clmSchedule, JW_Scheduler.UI_Objects.Enums.PartTypes.Living3);
                        string duration = clmSchedule.Living3Length.ToString();

                        string assignee = JWSchedulerDataObject.GetPersonName(personID, nameFormat);

                        if (tr == 1)
                        {
                            table.Rows[tr].Cells[0].Paragraphs[0].Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].Paragraphs[0].Text = duration;
                            table.Rows[tr].Cells[2].Paragraphs[0].Text = title;
                            table.Rows[tr].Cells[3].Paragraphs[0].Text = assignee;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[tr].Cells[0].AddParagraph().Text = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            table.Rows[tr].Cells[1].AddParagraph().Text = duration;
                            table.Rows[tr].Cells[2].AddParagraph().Text = title;
                            table.Rows[tr].Cells[3].AddParagraph().Text = assignee;
                        }

                        tr++;
                    }

                }

                // The third table is filled with the same scheme of reusing row 1 and then
                // appending rows, so the counter restarts at 1.
                table = document.Sections[0].Tables[2] as Table;

                tr = 1;

                // Local needs are listed in their stored order with no sorting, and every entry
                // gets a row whether or not it has been assigned.
                foreach (LocalNeed ln in JWSchedulerDataObject.LocalNeedsList)
                {
                    string title = ln.Title;

                    string assignee = "";
                    // The default DateTime acts as the marker for "not assigned". Together with
                    // the empty assignee, it leaves the name and date cells blank when no
                    // assignment is found.
                    DateTime date = new DateTime();

                    // A null result means the local need has no assignment, so the blank defaults
                    // stay in place.
                    CLMAssignment clmAssignment = JWSchedulerDataObject.GetLocalNeedsCLMAssignmentFromLocalNeed(ln);

                    if (clmAssignment != null)
                    {
                        assignee = JWSchedulerDataObject.GetPersonName(clmAssignment.PersonID, nameFormat);
                        date = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmAssignment.Date, JWSchedulerDataObject);
                    }

                    if (tr == 1)
                    {
                        table.Rows[tr].Cells[0].Paragraphs[0].Text = title;
                        table.Rows[tr].Cells[1].Paragraphs[0].Text = assignee;
                        // The date cell is written only when the date differs from the default
                        // marker.
                        table.Rows[tr].Cells[2].Paragraphs[0].Text = date != new DateTime() ? date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) : "";
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[tr].Cells[0].AddParagraph().Text = title;
                        table.Rows[tr].Cells[1].AddParagraph().Text = assignee;
                        table.Rows[tr].Cells[2].AddParagraph().Text = date != new DateTime() ? date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) : "";
                    }

                    tr++;
                }

                // Word, PDF and XPS are saved directly by Spire.Doc. The image option renders only
                // page 0 as a bitmap and stores it as a PNG file.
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
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                // The document is closed only after the chosen save branch has run.
                document.Close();

                return true;
            }
            catch (Exception er)
            {
                // The program UI is passed to the error handler so it can report the failure, and
                // false tells the caller that no report should be expected.
                HelperMethods.HandlePrintingException(er, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
