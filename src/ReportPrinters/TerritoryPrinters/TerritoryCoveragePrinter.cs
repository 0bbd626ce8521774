/*
 * Builds a territory coverage report from a Word template. It filters territories by type,
 * category and area, replaces template placeholders with localized labels and computed counts,
 * percentages and time estimates, optionally inserts a chart image, and saves the result in the
 * requested format. The only state is the data object given to the constructor, which supplies the
 * lists, settings and UI strings. Any exception is passed to a shared helper and reported to the
 * caller as false.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Image = System.Drawing.Image;
using System.Net.NetworkInformation;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    internal class TerritoryCoveragePrinter
    {
        /// <summary>
        /// Source of territories, assignments, areas, settings and localized labels; it is only
        /// read here.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public TerritoryCoveragePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Index conventions: type index 0 means all types, otherwise the enum value is index minus
        /// 1; area index 0 means all areas and indexes TerritoryAreasListWithAll; a category ID of
        /// -1 means all categories. Returns true once saving finishes, false if anything throws.
        /// </summary>
        public bool SaveSchedule(byte[] territoryCoverageChart, int selectedTerritoryTypeIndex, TerritoryCategory selectedTerritoryCategory, int selectedTerritoryAreaIndex, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // Example: type index 2 keeps territories whose Type casts to 1. The query is
                // deferred, so every Count() below re-runs this filter against the current lists.
                IEnumerable<Territory> territories = JWSchedulerDataObject.TerritoriesList.Where(x => (selectedTerritoryTypeIndex == 0 || (int)x.Type == selectedTerritoryTypeIndex - 1) && ((selectedTerritoryCategory.ID == -1 || x.CategoryID == selectedTerritoryCategory.ID) && (selectedTerritoryAreaIndex == 0 || x.AreaID == JWSchedulerDataObject.TerritoryAreasListWithAll.ElementAt(selectedTerritoryAreaIndex).ID)));
                // Keeps only assignments that belong to a filtered territory, so the
                // assignment-based counts follow the same type, category and area filter.
                IEnumerable<TerritoryAssignment> territoryAssignments = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => territories.Any(y => y.ID == x.TerritoryID));

                // Both flags are true on every call, so placeholders are matched case-sensitively
                // and as whole words.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryCoverage, true, true);
                // The label comes from the same index as the type filter, so TerritoryTypesWithAll
                // must list its "all" entry first, followed by the enum values in order.
                document.Replace("<TYPE>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryTypesWithAll.ElementAt(selectedTerritoryTypeIndex), true, true);
                document.Replace("<CATEGORY>", selectedTerritoryCategory.DisplayName, true, true);
                document.Replace("<AREA>", JWSchedulerDataObject.TerritoryAreasListWithAll.ElementAt(selectedTerritoryAreaIndex).Name, true, true);
                document.Replace("<DATE>", DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                document.Replace("<TOTAL_TERRITORIES>", JWSchedulerDataObject.CongregationLanguageUI.TotalTerritories, true, true);
                document.Replace("<CURRENTLY_BEING_WORKED>", JWSchedulerDataObject.CongregationLanguageUI.CurrentlyBeingWorked, true, true);
                document.Replace("<COMPLETED_LAST_6_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.CompletedLast6Months, true, true);
                document.Replace("<COMPLETED_LAST_12_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.CompletedLast12Months, true, true);
                document.Replace("<NOT_COMPLETED_LAST_6_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.NotCompletedLast6Months, true, true);
                document.Replace("<NOT_COMPLETED_LAST_12_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.NotCompletedLast12Months, true, true);
                document.Replace("<NOT_WORKED_LAST_6_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.NotWorkedLast6Months, true, true);
                document.Replace("<NOT_WORKED_LAST_12_MONTHS>", JWSchedulerDataObject.CongregationLanguageUI.NotWorkedLast12Months, true, true);
                document.Replace("<ESTIMATED_TIME_TO_COMPLETE_ENTIRE_TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.EstimatedTimeToCompleteTerritory, true, true);
                document.Replace("<AVERAGE_TIME_TO_COMPELTE_A_TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.AverageTimeToCompleteATerritory, true, true);
                // Unlike the DATE placeholder, no culture is passed here, so the printed date is
                // formatted with the current thread culture.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                document.Replace("<TOTAL_TERRITORIES_AMOUNT>", territories.Count().ToString(), true, true);
                // Counts every area, not only the selected one.
                document.Replace("<TOTAL_AREAS_AMOUNT>", JWSchedulerDataObject.TerritoryAreasList.Count.ToString(), true, true);
                // Counts open assignments (assigned but not completed) rather than distinct
                // territories.
                document.Replace("<CURRENTLY_BEING_WORKED_AMOUNT>", territoryAssignments.Count(x => x.DateAssigned.HasValue && !x.DateCompleted.HasValue).ToString(), true, true);

                // Grouping by TerritoryID counts territories, not completions. Example: A
                // completed twice within six months and B once gives 2. Only the dates are
                // compared, so the time of day is ignored.
                int completedLast6MonthsCount = territoryAssignments.Where(x => x.DateCompleted.HasValue && (x.DateCompleted.Value).Date >= DateTime.Now.AddMonths(-6).Date).GroupBy(p => p.TerritoryID).Select(grp => grp.FirstOrDefault()).Count();
                int completedLast12MonthsCount = territoryAssignments.Where(x => x.DateCompleted.HasValue && (x.DateCompleted.Value).Date >= DateTime.Now.AddMonths(-12).Date).GroupBy(p => p.TerritoryID).Select(grp => grp.FirstOrDefault()).Count();
                // The count and the percentage go on separate lines. Example: 3 of 12 territories
                // gives "3", then "(25%)". When the filter matches no territories, the 0.0/0.0
                // division yields NaN, and that value is what gets formatted.
                document.Replace("<COMPLETED_LAST_6_MONTHS_AMOUNT>", completedLast6MonthsCount + Environment.NewLine + "(" + ((double)completedLast6MonthsCount / (double)territories.Count()*100).ToString("0") + "%)", true, true);
                document.Replace("<COMPLETED_LAST_12_MONTHS_AMOUNT>", completedLast12MonthsCount + Environment.NewLine + "(" + ((double)completedLast12MonthsCount / (double)territories.Count() * 100).ToString("0") + "%)", true, true);

                // Territories with no completion in the window. Because the ID match ties each
                // assignment to a filtered territory, this is the complement of the completed
                // count, and the two always add up to the total.
                int notCompletedLast6MonthsCount = territories.Count(x => !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted.HasValue && y.DateCompleted.Value.Date >= DateTime.Now.AddMonths(-6).Date));
                int notCompletedLast12MonthsCount = territories.Count(x => !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted.HasValue && y.DateCompleted.Value.Date >= DateTime.Now.AddMonths(-12).Date));
                document.Replace("<NOT_COMPLETED_LAST_6_MONTHS_AMOUNT>", notCompletedLast6MonthsCount + Environment.NewLine + "(" + ((double)notCompletedLast6MonthsCount / (double)territories.Count() * 100).ToString("0") + "%)", true, true);
                document.Replace("<NOT_COMPLETED_LAST_12_MONTHS_AMOUNT>", notCompletedLast12MonthsCount + Environment.NewLine + "(" + ((double)notCompletedLast12MonthsCount / (double)territories.Count() * 100).ToString("0") + "%)", true, true);

                // A territory counts as not worked only if it has no completion and no new
                // assignment in the window. One assigned two months ago and still open is
                // therefore worked for both the 6- and 12-month figures.
                int notWorkedLast6MonthsCount = territories.Count(x => !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted.HasValue && y.DateCompleted.Value.Date >= DateTime.Now.AddMonths(-6).Date) && !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateAssigned.HasValue && y.DateAssigned.Value.Date >= DateTime.Now.AddMonths(-6).Date));
                int notWorkedLast12MonthsCount = territories.Count(x => !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateCompleted.HasValue && y.DateCompleted.Value.Date >= DateTime.Now.AddMonths(-12).Date) && !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && y.DateAssigned.HasValue && y.DateAssigned.Value.Date >= DateTime.Now.AddMonths(-12).Date));
                document.Replace("<NOT_WORKED_LAST_6_MONTHS_AMOUNT>", notWorkedLast6MonthsCount + Environment.NewLine + "(" + ((double)notWorkedLast6MonthsCount / (double)territories.Count() * 100).ToString("0") + "%)", true, true);
                document.Replace("<NOT_WORKED_LAST_12_MONTHS_AMOUNT>", notWorkedLast12MonthsCount + Environment.NewLine + "(" + ((double)notWorkedLast12MonthsCount / (double)territories.Count() * 100).ToString("0") + "%)", true, true);

                List<int> daysWorked = new List<int>();
                foreach (TerritoryAssignment territoryAssignment in territoryAssignments.Where(x => territories.Any(y => y.ID == x.TerritoryID) && x.DateAssigned.HasValue && x.DateAssigned.Value != DateTime.MinValue && x.DateCompleted.HasValue && x.DateCompleted.Value != DateTime.MinValue))
                {
                    // TimeSpan.Days takes whole days only. Example: assigned 1 March 08:00 and
                    // completed 31 March 07:00 gives 29.
                    daysWorked.Add((territoryAssignment.DateCompleted.Value - territoryAssignment.DateAssigned.Value).Days);
                }
                // When no assignment could be timed, the placeholder is cleared instead of showing
                // an average.
                document.Replace("<AVERAGE_TIME_TO_COMPELTE_A_TERRITORY_AMOUNT>", daysWorked.Count > 0 ? daysWorked.Average().ToString("0") + " " + JWSchedulerDataObject.CongregationLanguageUI.Days : "", true, true);
                // The completion rate is taken from the last six months. Example: 12 completions
                // gives 2 per month, and 48 territories / 2 = 24 months.
                double perMonth = (double)completedLast6MonthsCount / 6.0;
                // The cast truncates. Example: 10 territories at 5/6 per month is 12 months, and
                // 11 becomes 13.2, so 13.
                int completeInMonths = (int)((double)territories.Count() / perMonth);
                // Only a positive month count is printed; otherwise the placeholder is cleared.
                if (completeInMonths > 0)
                {
                    document.Replace("<ESTIMATED_TIME_TO_COMPLETE_ENTIRE_TERRITORY_AMOUNT>", (completeInMonths) + " " + JWSchedulerDataObject.CongregationLanguageUI.Months, true, true);
                }
                else
                {
                    document.Replace("<ESTIMATED_TIME_TO_COMPLETE_ENTIRE_TERRITORY_AMOUNT>", "", true, true);
                }

                // The chart is optional. It goes into the first paragraph of the first cell of the
                // third table in the first section, so the template must have at least three
                // tables there.
                if (territoryCoverageChart != null && territoryCoverageChart.Length > 0)
                {
                    ((Body)(document.Sections[0].Tables[2] as Table).Rows[0].Cells[0]).Paragraphs[0].AppendPicture(Image.FromStream(new MemoryStream(territoryCoverageChart)));
                }

                // For Image, only page 0 is rendered, then saved as PNG. Any other format value
                // saves nothing, yet the method still returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Failures such as a missing template, an out-of-range index or unreadable chart
                // bytes all end here and are reported through the program UI.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
