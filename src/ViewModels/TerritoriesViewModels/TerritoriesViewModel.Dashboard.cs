/*
 * Extends the territories view model with the dashboard. The filter and period selections feed
 * ProcessCreateTerritoryDashboard. It scans the territory and assignment lists of
 * JWSchedulerDataObject and writes counts, texts and three top-ten dictionaries into notifying
 * properties. It then calls LoadChartData to refill the two chart collections on the UI
 * dispatcher. Every selection setter starts a full rebuild, and the shared IsLoading flag makes a
 * rebuild requested during another load return at once. The file also holds map-file checks,
 * save-map view settings that write through to the shared Settings object and refresh the view
 * through UpdateSaveMapTerritoryBoundaryView, and dialog helpers for address-location errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Windows;
using JW_Scheduler.Views.OtherViews;
using System.Collections.ObjectModel;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.ViewModels.CongregationViewModels;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// True when the selected territory names a map file that is not on disk. The file name is
        /// appended directly to MAPS_FOLDER_NEW, so that constant has to end with a path separator.
        /// A blank file name counts as having no map, not as a missing one.
        /// </summary>
        public bool SelectedTerritoryMapMissing
        {
            get
            {
                return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName)
                    && !System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);
            }
        }
        /// <summary>
        /// Same test as SelectedTerritoryMapMissing, plus a non-blank MapDownloadURL, so it is true
        /// only when the missing map has a source to be fetched from.
        /// </summary>
        public bool SelectedTerritoryMapMissingCanDownload
        {
            get
            {
                return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !string.IsNullOrWhiteSpace(SelectedTerritory.MapDownloadURL)
                    && !System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName);
            }
        }

        /// <summary>
        /// Builds a new list on every read: all assignments of the selected territory, newest
        /// DateAssigned first. It is empty when nothing is selected.
        /// </summary>
        public List<TerritoryAssignment> TerritoryAssignmentsHistory
        {
            get
            {
                if (SelectedTerritory == null)
                {
                    return new List<TerritoryAssignment>();
                }

                return JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.TerritoryID == SelectedTerritory.ID).OrderByDescending(x => x.DateAssigned).ToList();
            }
        }
        
        /// <summary>
        /// The comparison with MAX_MAP_IMAGE_SIZE is inclusive, so a compressed map exactly at the
        /// limit can still be saved.
        /// </summary>
        public bool CanSaveAndCompress
        {
            get { return MapCompressedSize <= ProgramConstants.MAX_MAP_IMAGE_SIZE; }
        }

        /// <summary>
        /// Overlay indexes 0 and 1 give the disabled text and every other index gives the enabled
        /// one. The index is read from Settings, so the result follows the saved overlay choice.
        /// </summary>
        public string FineZoomingEnabledDisabled
        {
            get
            {
                if (JWSchedulerDataObject.Settings.SelectedMapOverlayIndex == 0 || JWSchedulerDataObject.Settings.SelectedMapOverlayIndex == 1)
                {
                    return JWSchedulerDataObject.ProgramUI.FineZoomingDisabled;
                }

                return JWSchedulerDataObject.ProgramUI.FineZoomingEnabled;
            }
        }

        /// <summary>
        /// Reads and writes Settings directly, so the value is kept in the settings object rather
        /// than in this view model. On a real change it notifies bindings and then calls
        /// UpdateSaveMapTerritoryBoundaryView so the view redraws its preview. The next two
        /// properties follow the same pattern.
        /// </summary>
        public int SaveMapViewBackgroundOpacity
        {
            get { return JWSchedulerDataObject.Settings.SaveMapViewBackgroundOpacity; }
            set
            {
                if (JWSchedulerDataObject.Settings.SaveMapViewBackgroundOpacity != value)
                {
                    JWSchedulerDataObject.Settings.SaveMapViewBackgroundOpacity = value;
                    RaisePropertyChanged("SaveMapViewBackgroundOpacity");

                    UpdateSaveMapTerritoryBoundaryView?.Invoke();
                }
            }
        }

        public int SaveMapViewTerritoryBoundaryThickness
        {
            get { return JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryThickness; }
            set
            {
                if (JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryThickness != value)
                {
                    JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryThickness = value;
                    RaisePropertyChanged("SaveMapViewTerritoryBoundaryThickness");

                    UpdateSaveMapTerritoryBoundaryView?.Invoke();
                }
            }
        }

        public int SaveMapViewTerritoryBoundaryOpacity
        {
            get { return JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryOpacity; }
            set
            {
                if (JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryOpacity != value)
                {
                    JWSchedulerDataObject.Settings.SaveMapViewTerritoryBoundaryOpacity = value;
                    RaisePropertyChanged("SaveMapViewTerritoryBoundaryOpacity");

                    UpdateSaveMapTerritoryBoundaryView?.Invoke();
                }
            }
        }

        /// <summary>
        /// Raises both the index and the derived SelectedComparisonPeriodType, then rebuilds the
        /// whole dashboard. Assigning the current value does nothing.
        /// </summary>
        public int SelectedComparisonPeriodTypeIndex
        {
            get { return this._selectedComparisonPeriodTypeIndex; }
            set
            {
                if (this._selectedComparisonPeriodTypeIndex != value)
                {
                    this._selectedComparisonPeriodTypeIndex = value;
                    RaisePropertyChanged("SelectedComparisonPeriodTypeIndex");
                    RaisePropertyChanged("SelectedComparisonPeriodType");
                    ProcessCreateTerritoryDashboard();
                }
            }
        }

        /// <summary>
        /// Casts the index straight to the enum, so the order of the choices bound to the index
        /// must match the ComparisonPeriodTypes values.
        /// </summary>
        public ComparisonPeriodTypes SelectedComparisonPeriodType
        {
            get { return (ComparisonPeriodTypes)SelectedComparisonPeriodTypeIndex; }
        }

        /// <summary>
        /// Index 0 means all types. Any other index n selects territories whose Type has the
        /// integer value n − 1; for example, index 2 matches type value 1. A change rebuilds the
        /// dashboard.
        /// </summary>
        public int SelectedDashboardTerritoryTypeIndex
        {
            get { return this._selectedDashboardTerritoryTypeIndex; }
            set
            {
                if (this._selectedDashboardTerritoryTypeIndex != value)
                {
                    this._selectedDashboardTerritoryTypeIndex = value;
                    RaisePropertyChanged("SelectedDashboardTerritoryTypeIndex");
                    ProcessCreateTerritoryDashboard();
                }
            }
        }

        /// <summary>
        /// Indexes TerritoryCategoriesListWithAll. A change re-raises the resolved category and
        /// rebuilds the dashboard.
        /// </summary>
        public int SelectedDashboardTerritoryCategoryIndex
        {
            get { return this._selectedDashboardTerritoryCategoryIndex; }
            set
            {
                if (this._selectedDashboardTerritoryCategoryIndex != value)
                {
                    this._selectedDashboardTerritoryCategoryIndex = value;
                    RaisePropertyChanged("SelectedDashboardTerritoryCategoryIndex");
                    RaisePropertyChanged("SelectedDashboardTerritoryCategory");
                    ProcessCreateTerritoryDashboard();
                }
            }
        }
        /// <summary>
        /// ElementAtOrDefault yields null for an index outside the list, such as -1. In that case
        /// ProcessCreateTerritoryDashboard skips all its work and the previous figures stay. A
        /// category with ID -1 stands for all categories in the dashboard filters.
        /// </summary>
        public TerritoryCategory SelectedDashboardTerritoryCategory
        {
            get { return this.JWSchedulerDataObject.TerritoryCategoriesListWithAll.ElementAtOrDefault(this.SelectedDashboardTerritoryCategoryIndex); }
        }

        /// <summary>
        /// Set only by ProcessCreateTerritoryDashboard. This and the following count and text
        /// properties notify only when the value actually changes.
        /// </summary>
        public int DashboardTotalTerritoriesCount
        {
            get { return _dashboardTotalTerritoriesCount; }
            set
            {
                if (_dashboardTotalTerritoriesCount != value)
                {
                    _dashboardTotalTerritoriesCount = value;
                    RaisePropertyChanged("DashboardTotalTerritoriesCount");
                }
            }
        }

        public int DashboardAssignedTerritoriesCount
        {
            get { return _dashboardAssignedTerritoriesCount; }
            set
            {
                if (_dashboardAssignedTerritoriesCount != value)
                {
                    _dashboardAssignedTerritoriesCount = value;
                    RaisePropertyChanged("DashboardAssignedTerritoriesCount");
                }
            }
        }

        public int DashboardUnassignedTerritoriesCount
        {
            get { return _dashboardUnassignedTerritoriesCount; }
            set
            {
                if (_dashboardUnassignedTerritoriesCount != value)
                {
                    _dashboardUnassignedTerritoriesCount = value;
                    RaisePropertyChanged("DashboardUnassignedTerritoriesCount");
                }
            }
        }

        /// <summary>
        /// Plain auto-property read by LoadChartData and by the currently-worked calculation. Its
        /// text form, with a percentage, is DashboardCompletedTerritoriesText.
        /// </summary>
        public int DashboardCompletedTerritoriesCount { get; set; }

        public string DashboardCompletedTerritoriesText
        {
            get { return _dashboardCompletedTerritoriesText; }
            set
            {
                if (_dashboardCompletedTerritoriesText != value)
                {
                    _dashboardCompletedTerritoriesText = value;
                    RaisePropertyChanged("DashboardCompletedTerritoriesText");
                }
            }
        }

        public int DashboardCurrentlyBeingWorkedTerritoriesCount
        {
            get { return _dashboardCurrentlyBeingWorkedTerritoriesCount; }
            set
            {
                if (_dashboardCurrentlyBeingWorkedTerritoriesCount != value)
                {
                    _dashboardCurrentlyBeingWorkedTerritoriesCount = value;
                    RaisePropertyChanged("DashboardCurrentlyBeingWorkedTerritoriesCount");
                }
            }
        }

        public int DashboardNotWorkedTerritoriesCount
        {
            get { return _dashboardNotWorkedTerritoriesCount; }
            set
            {
                if (_dashboardNotWorkedTerritoriesCount != value)
                {
                    _dashboardNotWorkedTerritoriesCount = value;
                    RaisePropertyChanged("DashboardNotWorkedTerritoriesCount");
                }
            }
        }

        public string AverageTimeToCompleteTerritoryText
        {
            get { return _averageTimeToCompleteTerritoryText; }
            set
            {
                if (_averageTimeToCompleteTerritoryText != value)
                {
                    _averageTimeToCompleteTerritoryText = value;
                    RaisePropertyChanged("AverageTimeToCompleteTerritoryText");
                }
            }
        }

        public string EstimatedTimeToCompleteTerritoryText
        {
            get { return _estimatedTimeToCompleteTerritoryText; }
            set
            {
                if (_estimatedTimeToCompleteTerritoryText != value)
                {
                    _estimatedTimeToCompleteTerritoryText = value;
                    RaisePropertyChanged("EstimatedTimeToCompleteTerritoryText");
                }
            }
        }

        /// <summary>
        /// Rebuilds every dashboard figure from the current filters. The queries here are deferred
        /// LINQ, so totalTerritories and the period queries are evaluated again at each Count() or
        /// loop over them.
        /// </summary>
        public void ProcessCreateTerritoryDashboard()
        {
            // IsLoading is shared with the rest of the view model. A call made during any other
            // load, or a nested call from a setter, therefore returns without rebuilding.
            if (IsLoading)
                return;

            IsLoading = true;

            if (SelectedDashboardTerritoryCategory != null)
            {
                // Months
                var months = 3;
                // The period length is 3 months unless SixMonths or TwelveMonths is chosen.
                if (SelectedComparisonPeriodType == ComparisonPeriodTypes.SixMonths)
                {
                    months = 6;
                }
                else if (SelectedComparisonPeriodType == ComparisonPeriodTypes.TwelveMonths)
                {
                    months = 12;
                }

                // Get counts
                var now = DateTime.Now;
                // Period checks below compare only the Date part, so an event on the same day as
                // comparisonDate still counts as inside the period.
                var comparisonDate = now.AddMonths(-months); // Will go 3, 6, 12 months back

                // Territories matching both dashboard filters: type index 0 or Type equal to index
                // − 1, and category ID -1 or a matching CategoryID.
                var totalTerritories = JWSchedulerDataObject.TerritoriesList.Where(x => (SelectedDashboardTerritoryTypeIndex == 0 || (int)x.Type == (SelectedDashboardTerritoryTypeIndex - 1))
                    && (SelectedDashboardTerritoryCategory.ID == -1 || x.CategoryID == SelectedDashboardTerritoryCategory.ID));

                // Open assignments (assigned but not completed) of those territories, reduced to
                // one per territory. The one kept is the first found in TerritoryAssignmentsList
                // order, because GroupBy keeps source order. ToList fixes this result, so the
                // assigned-period and overdue queries do not rescan the whole list.
                var totalLatestTerritoryAssignments = JWSchedulerDataObject.TerritoryAssignmentsList
                    .Where(x => x.DateAssigned != null && x.DateCompleted == null && totalTerritories.Any(y => y.ID == x.TerritoryID))
                    .GroupBy(x => x.TerritoryID)
                    .Select(x => x.FirstOrDefault())
                    .ToList();

                // AssignedPeriod
                var territoryAssignmentsAssignedPeriod = totalLatestTerritoryAssignments
                    .Where(x => x.DateAssigned.Value.Date >= comparisonDate.Date);

                // CompletedPeriod
                var territoryAssignmentsCompletedPeriod = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateAssigned != null && x.DateCompleted != null && x.DateCompleted.Value.Date >= comparisonDate.Date && totalTerritories.Any(y => y.ID == x.TerritoryID))
                    .GroupBy(x => x.TerritoryID)
                    .Select(x => x.FirstOrDefault());

                // Never used
                var territoriesListNeverUsed = totalTerritories.Where(x => !JWSchedulerDataObject.TerritoryAssignmentsList.Any(y => y.TerritoryID == x.ID && (
                    y.DateAssigned != null && y.DateAssigned.Value.Date >= comparisonDate.Date || y.DateCompleted != null && y.DateCompleted.Value.Date >= comparisonDate.Date)));

                // Assigned counts the kept open assignments whose DateAssigned is on or after
                // comparisonDate, and unassigned is the rest. For example, 40 territories with 15
                // assigned in the period gives 25 unassigned.
                DashboardTotalTerritoriesCount = totalTerritories.Count();
                DashboardAssignedTerritoriesCount = territoryAssignmentsAssignedPeriod.Count();
                DashboardUnassignedTerritoriesCount = totalTerritories.Count() - territoryAssignmentsAssignedPeriod.Count();

                // Completed counts territories with at least one completion on or after
                // comparisonDate. Each territory counts once, however many times it was completed.
                // The text appends the percentage of the total.
                DashboardCompletedTerritoriesCount = territoryAssignmentsCompletedPeriod.Count();
                DashboardCompletedTerritoriesText = DashboardCompletedTerritoriesCount + HelperMethods.GetPercentageString(territoryAssignmentsCompletedPeriod.Count(), totalTerritories.Count());
                // Not worked counts territories with no assignment that was either assigned or
                // completed on or after comparisonDate.
                DashboardNotWorkedTerritoriesCount = territoriesListNeverUsed.Count();
                // Currently worked is the remainder: 40 total, 12 completed and 10 not worked
                // gives 18. LoadChartData uses the same formula for the orange slice.
                DashboardCurrentlyBeingWorkedTerritoriesCount = DashboardTotalTerritoriesCount - DashboardCompletedTerritoriesCount - DashboardNotWorkedTerritoriesCount;

                // Averages (start to completed)
                var dayAverages = new List<int>();
                // One sample per completed territory in the period: whole days from assignment to
                // completion, taken from the assignment the grouping kept.
                foreach (var territoryAssignment in territoryAssignmentsCompletedPeriod)
                {
                    dayAverages.Add((territoryAssignment.DateCompleted.Value - territoryAssignment.DateAssigned.Value).Days);
                }

                if (dayAverages.Count > 0)
                {
                    // Format "0" rounds the mean to a whole number; for example, samples of 10, 20
                    // and 35 days average 21.67 and are shown as 22.
                    AverageTimeToCompleteTerritoryText = dayAverages.Average().ToString("0") + " " + JWSchedulerDataObject.CongregationLanguageUI.Days;
                }
                else
                {
                    AverageTimeToCompleteTerritoryText = JWSchedulerDataObject.ProgramUI.Unknown;
                }

                // Estimated time to complete (amount of Territories / Territories completed per month in [comparison time])
                var territoriesCompletedPerMonthAverage = territoryAssignmentsCompletedPeriod.Count() / (double)months;
                // The completion rate per month over the period, then the total divided by that
                // rate and truncated. For example, 12 completed in 6 months is 2 per month, so 41
                // territories give 20 months.
                var monthsToCompleteAllTerritories = (int)(totalTerritories.Count() / territoriesCompletedPerMonthAverage);

                // A result of 0 or less, for example when the filters match no territory, shows
                // the Unknown text.
                if (monthsToCompleteAllTerritories > 0)
                {
                    EstimatedTimeToCompleteTerritoryText = monthsToCompleteAllTerritories + " " + JWSchedulerDataObject.CongregationLanguageUI.Months;
                }
                else
                {
                    EstimatedTimeToCompleteTerritoryText = JWSchedulerDataObject.ProgramUI.Unknown;
                }

                // Next to assign Territories
                var territory_query = totalTerritories.Where(x =>
                {
                    // Keeps only territories for which GetTerritoryDateAssigned(x.ID, true)
                    // returns no value.
                    return !JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).HasValue;
                });

                // Sorted ascending by the value GetTerritoryDateLastCompleted returns, then cut to
                // the first ten.
                var nextToAssignTerritories = territory_query.OrderBy(x => JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID)).Take(10).ToList();

                var nextToBeAssignedTerritoriesFinal = new Dictionary<int, string>();
                foreach (var territory in nextToAssignTerritories)
                {
                    // Dictionary.Add throws on a repeated key, so each territory ID is added only
                    // once.
                    if (!nextToBeAssignedTerritoriesFinal.ContainsKey(territory.ID))
                    {
                        nextToBeAssignedTerritoriesFinal.Add(territory.ID, JWSchedulerDataObject.GetTerritoryCodeAndName(territory.ID));
                    }
                }

                NextToAssignTerritories = nextToBeAssignedTerritoriesFinal;

                // Recently finished Territories
                var completedTerritoryAssignments = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateCompleted != null).OrderByDescending(x => x.DateCompleted.Value).GroupBy(x => x.TerritoryID).Select(x => x.FirstOrDefault()).ToList();
                // completedTerritoryAssignments sorts all completions newest first before
                // grouping. Each territory's first element is therefore its latest completion, and
                // the groups come out in the order of those completions. That query ignores the
                // period and the filters; the loop below applies the filters.
                var recentlyCompletedTerritories = new Dictionary<int, string>();

                foreach (var territoryAssignment in completedTerritoryAssignments)
                {
                    // The territory is found only if it passes the same type and category filters
                    // as totalTerritories; otherwise it is null and the assignment is skipped.
                    var territory = JWSchedulerDataObject.TerritoriesList.Where(x => (SelectedDashboardTerritoryTypeIndex == 0 || (int)x.Type == (SelectedDashboardTerritoryTypeIndex - 1)) && (SelectedDashboardTerritoryCategory.ID == -1 || x.CategoryID == SelectedDashboardTerritoryCategory.ID)
                    && x.ID == territoryAssignment.TerritoryID).FirstOrDefault();

                    if (territory != null)
                    {
                        if (!recentlyCompletedTerritories.ContainsKey(territoryAssignment.TerritoryID))
                        {
                            // This call passes the territory object itself with an ID of 0, while
                            // the other lists pass only the ID.
                            recentlyCompletedTerritories.Add(territoryAssignment.TerritoryID, JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory));
                        }
                    }

                    // Stops at ten entries. The check runs after every assignment, including
                    // skipped ones.
                    if (recentlyCompletedTerritories.Count >= 10)
                    {
                        break;
                    }
                }

                RecentlyCompletedTerritories = recentlyCompletedTerritories;

                // Overdue
                var overdueTerritories = new Dictionary<int, string>();

                // An open assignment is overdue when today is after its assigned date moved
                // forward by TerritoriesOverduePeriod months. With a period of 4, an assignment
                // appears from the day after its four-month mark.
                var currentlyAssignedTerritoryAssignments = totalLatestTerritoryAssignments
                    .Where(x => DateTime.Now.Date > x.DateAssigned.Value.AddMonths(JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod).Date).ToList();

                foreach (var territoryAssignment in currentlyAssignedTerritoryAssignments)
                {
                    // Same filter re-check as for recently completed territories. Entries follow
                    // the order of totalLatestTerritoryAssignments, and at most ten are kept.
                    var territory = JWSchedulerDataObject.TerritoriesList.Where(x => (SelectedDashboardTerritoryTypeIndex == 0 || (int)x.Type == (SelectedDashboardTerritoryTypeIndex - 1)) && (SelectedDashboardTerritoryCategory.ID == -1 || x.CategoryID == SelectedDashboardTerritoryCategory.ID)
                    && x.ID == territoryAssignment.TerritoryID).FirstOrDefault();

                    if (territory != null)
                    {
                        if (!overdueTerritories.ContainsKey(territoryAssignment.TerritoryID))
                        {
                            overdueTerritories.Add(territoryAssignment.TerritoryID, JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAssignment.TerritoryID));
                        }
                    }

                    if (overdueTerritories.Count >= 10)
                    {
                        break;
                    }
                }

                OverdueTerritories = overdueTerritories;

                // Passes the deferred completed-period query, which LoadChartData enumerates again
                // for every month bar.
                LoadChartData(months, territoryAssignmentsCompletedPeriod);
            }

            // Cleared on both paths through the method, including when no category is selected.
            IsLoading = false;
        }

        /// <summary>
        /// LoadChartData clears and refills the existing collection instead of assigning a new one,
        /// so bindings keep the same instance.
        /// </summary>
        public ObservableCollection<ChartModel> OverviewChartData
        {
            get { return this._overviewChartData; }
            set
            {
                if (this._overviewChartData != value)
                {
                    this._overviewChartData = value;
                    RaisePropertyChanged("OverviewChartData");
                }
            }
        }

        public ObservableCollection<ChartModel> CompletedPerMonthChartData
        {
            get { return this._completedPerMonthChartChartData; }
            set
            {
                if (this._completedPerMonthChartChartData != value)
                {
                    this._completedPerMonthChartChartData = value;
                    RaisePropertyChanged("CompletedPerMonthChartData");
                }
            }
        }

        public Dictionary<int, string> NextToAssignTerritories
        {
            get { return this._nextToAssignTerritories; }
            set
            {
                if (this._nextToAssignTerritories != value)
                {
                    this._nextToAssignTerritories = value;
                    RaisePropertyChanged("NextToAssignTerritories");
                }
            }
        }

        public Dictionary<int, string> RecentlyCompletedTerritories
        {
            get { return this._recentlyCompletedTerritories; }
            set
            {
                if (this._recentlyCompletedTerritories != value)
                {
                    this._recentlyCompletedTerritories = value;
                    RaisePropertyChanged("RecentlyCompletedTerritories");
                }
            }
        }

        public Dictionary<int, string> OverdueTerritories
        {
            get { return this._overdueTerritories; }
            set
            {
                if (this._overdueTerritories != value)
                {
                    this._overdueTerritories = value;
                    RaisePropertyChanged("OverdueTerritories");
                }
            }
        }

        /// <summary>
        /// Runs through Dispatcher.Invoke because the ObservableCollections are bound to WPF
        /// controls, which may only be changed on their dispatcher thread. It reads the Dashboard*
        /// counts, so it must run after they are set.
        /// </summary>
        private void LoadChartData(int months, IEnumerable<TerritoryAssignment> territoriesCompleted)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The overview chart has three slices: completed in dark green, currently worked
                // in orange and not worked in red.
                OverviewChartData.Clear();

                var item = new ChartModel()
                {
                    Name = JWSchedulerDataObject.ProgramUI.Completed,
                    Value = DashboardCompletedTerritoriesCount,
                    Color = Brushes.DarkGreen
                };

                OverviewChartData.Add(item);

                item = new ChartModel()
                {
                    Name = JWSchedulerDataObject.ProgramUI.CurrentlyBeingWorked,
                    Value = DashboardTotalTerritoriesCount - DashboardCompletedTerritoriesCount - DashboardNotWorkedTerritoriesCount,
                    Color = Brushes.Orange
                };

                OverviewChartData.Add(item);

                item = new ChartModel()
                {
                    Name = JWSchedulerDataObject.ProgramUI.NotWorked,
                    Value = DashboardNotWorkedTerritoriesCount,
                    Color = Brushes.Red
                };

                OverviewChartData.Add(item);

                // Completed per month
                CompletedPerMonthChartData.Clear();
                // Starts months − 1 months back and steps one month at a time while the date is
                // before the current time. This gives a bar for each month up to the current one;
                // for 3 months, that is the two previous months and this month.
                var date = DateTime.Now.AddMonths(-months + 1);

                while (date < DateTime.Now)
                {
                    // MonthNames is indexed by DateTime.Month, which runs from 1 to 12. For twelve
                    // bars, the culture's short month name is used instead.
                    var name = JWSchedulerDataObject.UI.MonthNames[date.Month];

                    if (months == 12)
                    {
                        name = date.ToString("MMM");
                    }

                    // Counts the completions that fall in the same calendar month and year as the
                    // bar.
                    var value = territoriesCompleted.Count(x => x.DateCompleted.Value.Month == date.Month && x.DateCompleted.Value.Year == date.Year);

                    item = new ChartModel()
                    {
                        Name = name,
                        Value = value
                    };

                    CompletedPerMonthChartData.Add(item);

                    date = date.AddMonths(1);
                }
            });
        }

        /// <summary>
        /// Modal yes/no question owned by the main window. GetValueOrDefault turns a null result
        /// into false, so only an explicit true returns true. It is not wrapped in the dispatcher,
        /// so callers must already be on the UI thread.
        /// </summary>
        public bool ShowLocationNotInTerritoryWarning()
        {
            var view = new CustomQuestionSmallView(JWSchedulerDataObject.ProgramUI.TerritoryLocationNotWithinTerritory1, JWSchedulerDataObject.ProgramUI.AreYouSure);
            view.Owner = Application.Current.MainWindow;
            view.DataContext = this;
            return view.ShowDialog().GetValueOrDefault();
        }

        /// <summary>
        /// Moves onto the UI thread and blocks the caller until the warning is closed.
        /// </summary>
        public void ShowLocationNotInFoundWarning()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var view = new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.TerritoryLocationNotFound);
                view.Owner = Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
            });
        }

        /// <summary>
        /// Keeps the locate result in _locateAddressResult before the dialog opens. The dialog is
        /// then shown on the UI thread with this view model as its DataContext.
        /// </summary>
        public void ShowLocateAddressErrorMessage(string title, string locateResult)
        {
            _locateAddressResult = locateResult;

            Application.Current.Dispatcher.Invoke(() =>
            {
                var view = new CustomMapNotFoundView(title, locateResult);
                view.Owner = Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
            });
        }

        /// <summary>
        /// Expression-bodied, so every read creates a new RelayCommand around
        /// CopyLocateAddressDataExecute.
        /// </summary>
        public ICommand CopyLocateAddressData => new RelayCommand(CopyLocateAddressDataExecute);
    }
}
