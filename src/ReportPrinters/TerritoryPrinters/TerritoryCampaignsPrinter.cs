/*
 * Fills a Word template with a table of territory campaigns and saves it as Word, PDF, XPS or an
 * image. The constructor keeps the shared scheduler data object, and Save reads the congregation
 * name, UI labels, date formats, campaigns, assignments and territories from it. Save first
 * replaces placeholder tags in the template, then writes one table row per campaign with its
 * assignment and completion counts. Any exception is passed to the printing error handler and
 * reported as false instead of being thrown.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    internal class TerritoryCampaignsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// The data object is only stored here; all of its lists and settings are read when Save
        /// runs.
        /// </summary>
        public TerritoryCampaignsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the chosen output has been written; returns false if loading, filling
        /// or saving threw.
        /// </summary>
        public bool Save(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // The two trailing true arguments make each tag match case-sensitively and as a
                // whole word.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.Campaigns, true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<START_DATE>", JWSchedulerDataObject.CongregationLanguageUI.StartDate, true, true);
                document.Replace("<END_DATE >", JWSchedulerDataObject.CongregationLanguageUI.EndDate, true, true);
                document.Replace("<TERRITORIES_ASSIGNED>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesAssigned, true, true);
                document.Replace("<TERRITORIES_COMPLETED>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesCompleted, true, true);
                // The printed stamp joins the localized label and the current time, formatted with
                // the user's date format setting.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // The campaign table is the section's second table, index 1. If it is missing, the
                // first row access throws and the catch block handles it.
                Table campaignsTable = document.Sections[0].Tables[1] is Table ? (Table)document.Sections[0].Tables[1] : null;

                // Row 0 is left untouched, so campaign rows start at index 1.
                int row = 1;

                foreach (TerritoryCampaign campaign in JWSchedulerDataObject.TerritoryCampaignsList)
                {
                    int totalAssignments = JWSchedulerDataObject.TerritoryAssignmentsList.Count(x => x.CampaignID == campaign.ID);
                    // A campaign's assignment counts as completed when its DateCompleted is set.
                    int totalAssignmentsCompleted = JWSchedulerDataObject.TerritoryAssignmentsList.Count(x => x.CampaignID == campaign.ID && x.DateCompleted != null);

                    // Both percentages use the territory total as the denominator: 3 assignments
                    // across 12 territories gives "3 (25%)". Because the division is done in
                    // double, an empty territory list gives Infinity or NaN text instead of an
                    // exception.
                    string totalAssignmentsString = totalAssignments + " (" + (((double)totalAssignments / JWSchedulerDataObject.TerritoriesList.Count) * 100).ToString("0") + "%)";
                    string totalAssignmentsCompletedString = totalAssignmentsCompleted + " (" + (((double)totalAssignmentsCompleted / JWSchedulerDataObject.TerritoriesList.Count) * 100).ToString("0") + "%)";

                    // The template already holds one data row, so the first campaign writes into
                    // its existing paragraphs.
                    if (row == 1)
                    {
                        campaignsTable.Rows[row].Cells[0].Paragraphs[0].Text = campaign.Name;
                        campaignsTable.Rows[row].Cells[1].Paragraphs[0].Text = campaign.StartDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        campaignsTable.Rows[row].Cells[2].Paragraphs[0].Text = campaign.EndDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        campaignsTable.Rows[row].Cells[3].Paragraphs[0].Text = totalAssignmentsString;
                        campaignsTable.Rows[row].Cells[4].Paragraphs[0].Text = totalAssignmentsCompletedString;
                    }
                    else
                    {
                        // Each later campaign appends a row with AddRow(true) and adds a new
                        // paragraph to each cell of it.
                        campaignsTable.AddRow(true);
                        campaignsTable.Rows[row].Cells[0].AddParagraph().Text = campaign.Name;
                        campaignsTable.Rows[row].Cells[1].AddParagraph().Text = campaign.StartDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        campaignsTable.Rows[row].Cells[2].AddParagraph().Text = campaign.EndDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        campaignsTable.Rows[row].Cells[3].AddParagraph().Text = totalAssignmentsString;
                        campaignsTable.Rows[row].Cells[4].AddParagraph().Text = totalAssignmentsCompletedString;
                    }

                    row++;
                }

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
                    // Only page 0 is rendered, as a metafile, and that image is then written to
                    // disk in PNG format.
                    System.Drawing.Image image = document.SaveToImages(0, ImageType.Metafile);

                    image.Save(outputFile, ImageFormat.Png);
                }

                // Close is skipped when an exception occurs earlier.
                document.Close();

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
