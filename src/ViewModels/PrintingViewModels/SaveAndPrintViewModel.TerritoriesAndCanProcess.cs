/*
 * Supports territory selection and the readiness check for reports on the save-and-print screen.
 * Two commands set or clear IsSelected on each territory in the currently filtered
 * TerritoriesList. CanProcessReport allows preview, save, email or print only when a template with
 * a non-empty path is chosen and every selection that the report type flags require is present.
 * For example, a field service template whose path contains "4 Weeks" needs exactly four selected
 * weeks, and the public speaker exchange summary needs a specific congregation ID rather than
 * "ALL" or an empty one. SetTerritoriesListFiltered rebuilds TerritoriesList from
 * JWSchedulerDataObject.TerritoriesList using the selected category, filter index and data ID, so
 * the selection commands reach only what that filter currently shows.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Spire.Doc;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace JW_Scheduler.ViewModels.PrintingViewModels;
internal partial class SaveAndPrintViewModel : ObservableObject
{
    // TERRITORIES
    public ICommand SelectAllTerritories
        => new RelayCommand(SelectAllTerritoriesExecute);

    /// <summary>
    /// Territories hidden by the current category or filter keep whatever IsSelected value they
    /// had.
    /// </summary>
    private void SelectAllTerritoriesExecute()
    {
        // ToList copies the list first, so adding or removing items in TerritoriesList during the
        // loop cannot break the enumeration.
        foreach (Territory territory in TerritoriesList.ToList())
        {
            // CanProcessReport counts SelectedTerritoryObjects rather than these flags, so a
            // report that needs territories is enabled only when that collection holds at least
            // one item.
            territory.IsSelected = true;
        }
    }


    /// <summary>
    /// Each read of this property creates a new RelayCommand wrapping the execute method.
    /// </summary>
    public ICommand UnSelectAllTerritories
        => new RelayCommand(UnSelectAllTerritoriesExecute);

    /// <summary>
    /// Clears IsSelected only on territories in the current filtered list, so any selected
    /// territory hidden by the filter stays selected.
    /// </summary>
    private void UnSelectAllTerritoriesExecute()
    {
        // Iterates a ToList snapshot for the same reason as the select-all loop.
        foreach (Territory territory in TerritoriesList.ToList())
        {
            // Clearing the flag does not touch the other selection collections that
            // CanProcessReport checks.
            territory.IsSelected = false;
        }
    }



    // METHODS

    // Preview, Save, Email or Print should only happen if these conditions are true
    private bool CanProcessReport()
        => SelectedTemplate != null
        && SelectedTemplate.FilePath != ""
        && (!ReportNeedsYears || YearsList.Any(x => x.IsSelected))
        && (!ReportNeedsMonth || SelectedMonth != null)
        && (!ReportNeedsMultipleMonths || (SelectedStartMonth != null && SelectedEndMonth != null))
        && (!ReportNeedsWeeks || Weeks.Any(x => x.IsSelected))
        && (!ReportNeedsTerritories || SelectedTerritoryObjects.Count > 0)
        && (SelectedReportType != ReportTypes.S21PublisherCards || SelectedPersonObjects.Count > 0)
        && (SelectedReportType != ReportTypes.S10CongregationAnalysisReport || SelectedYear != null)
        && (SelectedReportType != ReportTypes.PublicSpeakersExchangeSummary
            || (SelectedPublicSpeakerCongregationID != "ALL" && SelectedPublicSpeakerCongregationID != ""))
        && (SelectedReportType != ReportTypes.FieldServiceSchedule || SelectedTemplate is null
            || !SelectedTemplate.FilePath.Contains("4 Weeks") || Weeks.Count(x => x.IsSelected == true) == 4)
        && (!CanSelectPersons || SelectedPersonObjects.Count > 0);


    // Controlling Territory lists

    private void SetTerritoriesListFiltered()
    {
        // With no category chosen, no filter applies at all. With a category, every branch keeps a
        // territory only if its CategoryID equals the category ID, or the category ID is -1, which
        // matches any category.
        if (SelectedTerritoryCategory != null)
        {
            // The first four branches compare against TerritoryFilterTypes members, and the later
            // ones against literal indices 5 to 11. In the first four, a SelectedTerritoryDataID
            // of -1 matches every territory; otherwise it must equal the type, area, assigned
            // person ID or group ID. Index 7 keeps assigned territories once the overdue period in
            // months has passed. For example, a territory assigned 3 months ago counts as overdue
            // with a period of 2 but not with a period of 4. Index 8 or 9 requires both the
            // assigned date and the last-completed date to be missing or older than 6 or 12
            // months, while index 10 or 11 checks only the last-completed date. Any other index
            // filters by category alone.
            if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Type) //Terrtiroy Type
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (x.Type == (TerritoryTypes)SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area) //Terrtiroy Area
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (x.AreaID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.AssignedTo) //Person Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedPersonID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Group) //Group Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedFieldServiceGroupID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == 5) //Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null).ToList();

            else if (SelectedTerritoryFilterIndex == 6) //Self Assign
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && x.AllowSelfAssign).ToList();

            else if (SelectedTerritoryFilterIndex == 7) //Assigned But Not Completed Overdue
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null
                    && DateTime.Now > JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod)).ToList();

            else if (SelectedTerritoryFilterIndex == 8) //Not completed in 6 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) == null
                    || JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(6) < DateTime.Now)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(6) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 9) //Not completed in 12 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                 && (JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) == null
                    || JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(12) < DateTime.Now)
                 && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(12) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 10) // Haven't Completed In 6 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(6) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 11) // Haven't Completed In 12 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(12) < DateTime.Now)).ToList();

            else // No Filter Selected
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1).ToList();
        }
        else
        {
            // ToList gives TerritoriesList its own list, so adding or removing items in it leaves
            // the item set of JWSchedulerDataObject.TerritoriesList unchanged.
            TerritoriesList = JWSchedulerDataObject.TerritoriesList.ToList();
        }
    }
}
