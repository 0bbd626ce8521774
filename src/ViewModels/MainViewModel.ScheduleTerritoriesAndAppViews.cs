/*
 * Navigation commands for the main window's schedule, territory, publisher-app and Me areas, all
 * defined on the shared MainViewModel. Each command pairs an execute method with an optional
 * guard, and most guards require a real view (not the welcome or getting-started screens) and a
 * congregation ID accepted by HelperMethods.IsCongregationIDValid. An execute method usually sets
 * MainHeading from the ProgramUI text, records navigation history when it was not called from the
 * navigation buttons, refreshes the target view model, and only then assigns SelectedViewModel and
 * SelectedMainView or SelectedTerritoriesView. Sub-view choices for public witnessing and
 * territories are kept in enum properties, so returning to an area reopens the sub-view the user
 * last picked.
 */
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels;
using JW_Scheduler.ViewModels.AppViewModels;
using JW_Scheduler.Views;
using JW_Scheduler.Views.AppViews;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ThinkGeo.UI.Wpf;
using static JW_Scheduler.Models.JWSchedulerDataObject;
using Application = System.Windows.Application;
using Task = System.Threading.Tasks.Task;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {
        #region Schedule Events
        /// <summary>
        /// Refreshes the incoming and the away public talk schedules before the combined view model
        /// is shown, so both halves are rebuilt on every visit and not only the first.
        /// </summary>
        private void SelectPublicTalkCombinedScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.PublicTalks;

            // GetValueOrDefault turns a null parameter into false, so a command fired without a
            // parameter still records history; only an explicit true from the back/forward buttons
            // skips it.
            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.SchedulePublicTalksCombinedView);
            }

            PublicTalksLocalViewModel.SetPublicTalkIncomingSchedule(true);
            PublicTalksAwayViewModel.SetPublicTalkAwaySchedule();
            SelectedViewModel = PublicTalksCombinedViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        /// <summary>
        /// The expression-bodied property builds a new RelayCommand on every read, so the command
        /// keeps no state of its own and the guard is re-evaluated against current properties.
        /// </summary>
        public ICommand SelectFieldServiceScheduleView => new RelayCommand<bool?>(
            execute: SelectFieldServiceScheduleViewExecute,
            canExecute: CanSelectFieldServiceScheduleViewExecute);

        private bool CanSelectFieldServiceScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            // The null-conditional chain hands a null ID to IsCongregationIDValid when there is no
            // data object or congregation, so that helper decides whether a missing congregation
            // blocks the command.
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectFieldServiceScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.FieldServiceSchedule;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleFieldServiceView);
            }

            // Unlike several sibling views, nothing is refreshed here; the field service view
            // model is shown with whatever state it already holds.
            SelectedViewModel = FieldServiceScheduleViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectPublicWitnessingView => new RelayCommand<bool?>(
            execute: SelectPublicWitnessingViewExecute,
            canExecute: CanSelectPublicWitnessingViewExecute);

        private bool CanSelectPublicWitnessingViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectPublicWitnessingViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.PublicWitnessing;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.SchedulePublicWitnessingView);
            }

            // Show the public witnessing sub view that was last selected
            switch (SelectedPublicWitnessingView)
            {
                case PublicWitnessingViews.Schedule:
                    SelectedPublicWitnessingViewModel = PublicWitnessingScheduleViewModel;
                    break;

                // Any value other than Schedule, not only Carts, falls through to the carts
                // sub-view, so an unset or unexpected SelectedPublicWitnessingView still shows
                // something.
                case PublicWitnessingViews.Carts:
                default:
                    SelectedPublicWitnessingViewModel = PublicWitnessingCartsViewModel;
                    break;
            }

            // The inner view model is assigned before SelectedViewModel, so the chosen sub-view is
            // already in place when the outer view model changes.
            SelectedViewModel = PublicWitnessingViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectPublicWitnessingScheduleView => new RelayCommand(
            execute: SelectPublicWitnessingScheduleViewExecute,
            canExecute: CanSelectPublicWitnessingScheduleViewExecute);

        private bool CanSelectPublicWitnessingScheduleViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Both the view model and the enum are set, because the enum is what
        /// SelectPublicWitnessingViewExecute reads on the next visit; setting only the view model
        /// would lose the choice.
        /// </summary>
        private void SelectPublicWitnessingScheduleViewExecute()
        {
            SelectedPublicWitnessingViewModel = PublicWitnessingScheduleViewModel;
            SelectedPublicWitnessingView = PublicWitnessingViews.Schedule;
        }

        public ICommand SelectPublicWitnessingCartsView => new RelayCommand(
            execute: SelectPublicWitnessingCartsViewExecute,
            canExecute: CanSelectPublicWitnessingCartsViewExecute);

        private bool CanSelectPublicWitnessingCartsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectPublicWitnessingCartsViewExecute()
        {
            SelectedPublicWitnessingViewModel = PublicWitnessingCartsViewModel;
            SelectedPublicWitnessingView = PublicWitnessingViews.Carts;
        }

        public ICommand SelectDutiesScheduleView => new RelayCommand<bool?>(
            execute: SelectDutiesScheduleViewExecute,
            canExecute: CanSelectDutiesScheduleViewExecute);

        private bool CanSelectDutiesScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectDutiesScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Duties;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleDutiesView);
            }

            // The duties schedule is rebuilt first and the default index is applied afterwards, so
            // the index is chosen against the fresh schedule rather than the previous one.
            DutiesScheduleViewModel.SetDutiesSchedule();
            DutiesScheduleViewModel.SetDefaultDutyScheduleIndex();
            SelectedViewModel = DutiesScheduleViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectCleaningScheduleView => new RelayCommand<bool?>(
            execute: SelectCleaningScheduleViewExecute,
            canExecute: CanSelectCleaningScheduleViewExecute);

        private bool CanSelectCleaningScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectCleaningScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Cleaning;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleCleaningView);
            }
            // The cleaning schedule is regenerated on every visit before the view model is shown.
            CleaningScheduleViewModel.SetCleaningSchedule();
            SelectedViewModel = CleaningScheduleViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectMaintenanceScheduleView => new RelayCommand<bool?>(
            execute: SelectMaintenanceScheduleViewExecute,
            canExecute: CanSelectMaintenanceScheduleViewExecute);

        private bool CanSelectMaintenanceScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Selects the 2nd item of the Maintenance Task Categories if there is more than one category AND the 1st item is still selected.
        /// </summary>
        /// <param name="fromNavigationButtons">When true the navigation history is not updated.</param>
        private void SelectMaintenanceScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Maintenance;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleMaintenanceView);
            }

            // Example: with 3 categories and index 0 the index becomes 1; with one category it
            // stays 0; with index 2 already chosen it is left alone, so a user's own pick
            // survives.
            if (JWSchedulerDataObject.MaintenanceTaskCategoriesList.Count > 1 && MaintenanceViewModel.SelectedMaintenanceTaskCategoryIndex == 0)
            {
                // Select 2nd item if there is more than one category and the 1st item is still selected.
                MaintenanceViewModel.SelectedMaintenanceTaskCategoryIndex = 1;
            }
            
            SelectedViewModel = MaintenanceViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectGardenCareScheduleView => new RelayCommand<bool?>(
            execute: SelectGardenCareScheduleViewExecute,
            canExecute: CanSelectGardenCareScheduleViewExecute);

        private bool CanSelectGardenCareScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectGardenCareScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.GardenCare;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleGardenView);
            }
            // The garden care schedule is recalculated before display, as with cleaning.
            GardenCareViewModel.SetGardenCareSchedule();
            SelectedViewModel = GardenCareViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }

        public ICommand SelectCOVisitScheduleView => new RelayCommand<bool?>(
            execute: SelectCOVisitScheduleViewExecute,
            canExecute: CanSelectCOVisitScheduleViewExecute);

        private bool CanSelectCOVisitScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectCOVisitScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CircuitOverseerVisit;

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.ScheduleCOView);
            }
            // The circuit overseer event is prepared before the view model is shown.
            COVisitScheduleViewModel.SetCOEvent();
            SelectedViewModel = COVisitScheduleViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion

        #region Territories Events
        public ICommand SelectTerritoriesView => new RelayCommand<bool?>(
           execute: SelectTerritoriesViewExecute,
           canExecute: CanSelectTerritoriesViewExecute);

        private bool CanSelectTerritoriesViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel 
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// This entry point records no navigation history, unlike the territory list, map, campaign
        /// and settings views it leads to.
        /// </summary>
        private void SelectTerritoriesViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Territories;
            SelectedViewModel = TerritoriesViewModel;
            SelectedMainView = MainViews.TerritoriesView;
            // The filtered territory list is set synchronously here, before the optional dashboard
            // rebuild starts.
            TerritoriesViewModel.SetTerritoriesListFiltered();

            if (JWSchedulerDataObject.Settings.AutomaticallyRefreshTerritoryDashboard)
            {
                // The dashboard build runs on a thread-pool task whose result is discarded, so
                // this method returns at once and does not wait for it to finish.
                _ = Task.Run(() =>
                {
                    // Update the territory dashboard
                    TerritoriesViewModel.ProcessCreateTerritoryDashboard();
                });
            }
        }

        /// <summary>
        /// No canExecute is supplied, so none of the checks used by the schedule commands apply to
        /// this command.
        /// </summary>
        public ICommand SelectTerritoriesListView => new RelayCommand(
            execute: SelectTerritoriesListViewExecute);

        private void SelectTerritoriesListViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.TerritoriesList;
            UpdateNavigationHistory(AllViews.TerritoriesListView);
            SelectedViewModel = TerritoriesListViewModel;
            SelectedTerritoriesView = TerritoriesMainViews.TerritoriesList;

            // Replays the last chosen territory sub-tab by calling its execute method, which sets
            // both the sub view model and the enum; the default case leaves the current sub-view
            // unchanged.
            switch (SelectedTerritorySubView)
            {
                case TerritorySubViews.TerritoryInformation:
                    SelectTerritoryInformationViewExecute();
                    break;

                case TerritorySubViews.TerritoryAddresses:
                    SelectTerritoryAddressesViewExecute();
                    break;

                case TerritorySubViews.TerritoryAssignmentRecords:
                    SelectTerritoryAssignmentsViewExecute();
                    break;

                case TerritorySubViews.TerritoryMap:
                    SelectTerritoryMapViewExecute();
                    break;

                default:
                    break;
            }

            // Run task in background as not to hang the main program
            _ = Task.Run(() =>
            {
                // Here filtering is moved off the UI thread, whereas the list-and-map view below
                // filters synchronously.
                TerritoriesViewModel.SetTerritoriesListFiltered();
            });
        }

        public ICommand SelectTerritoriesListAndMapView => new RelayCommand(
            execute: SelectTerritoriesListAndMapViewExecute);

        private void SelectTerritoriesListAndMapViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.TerritoriesListAndMap;

            // V4.0.0 RC19 - we will load other maps when this views loads
            TerritoriesViewModel.StartMapLoading(3);

            // Example: a LastWindowWidth of 1300 gives (1300 - 44 - 10 - 46) / 2 = 600; integer
            // division drops any half, so 1301 also gives 600.
            int halfDefaultColumnSizeOfView = (JWSchedulerDataObject.Settings.LastWindowWidth - 44 - 10 - 46) / 2;

            // If the current column widths surpass what we already have then we will set default values
            if (Int32.Parse(JWSchedulerDataObject.Settings.TerritoriesLeftColumnWidth) > halfDefaultColumnSizeOfView)
            {
                JWSchedulerDataObject.Settings.TerritoriesLeftColumnWidth = halfDefaultColumnSizeOfView.ToString();
            }

            if (Int32.Parse(JWSchedulerDataObject.Settings.TerritoriesRightColumnWidth) > halfDefaultColumnSizeOfView)
            {
                // The right column gets 20 less than the limit, so a right width of 700 against
                // 600 becomes "580".
                JWSchedulerDataObject.Settings.TerritoriesRightColumnWidth = (halfDefaultColumnSizeOfView - 20).ToString();
            }

            UpdateNavigationHistory(AllViews.TerritoriesListAndMapView);
            SelectedViewModel = TerritoriesListAndMapViewModel;
            SelectedTerritoriesView = TerritoriesMainViews.TerritoriesListAndMap;

            // Sub Tabs (Territory Info, Addresses, Assignment Records, Territory Maps)
            switch (SelectedTerritorySubView)
            {
                case TerritorySubViews.TerritoryInformation:
                    SelectTerritoryInformationViewExecute();
                    break;

                case TerritorySubViews.TerritoryAddresses:
                    SelectTerritoryAddressesViewExecute();
                    break;

                case TerritorySubViews.TerritoryAssignmentRecords:
                    SelectTerritoryAssignmentsViewExecute();
                    break;

                case TerritorySubViews.TerritoryMap:
                    SelectTerritoryMapViewExecute();
                    break;

                default:
                    break;
            }

            // Filtering runs on the calling thread, after the sub-tab has been restored.
            TerritoriesViewModel.SetTerritoriesListFiltered();
        }

        public ICommand SelectTerritoriesMasterMapView => new RelayCommand(
            execute: SelectTerritoriesMasterMapViewExecute);

        private void SelectTerritoriesMasterMapViewExecute()
        {
            // RC19 - Load multiple maps
            TerritoriesMasterMapViewModel.StartMapLoading(3);

            MainHeading = JWSchedulerDataObject.ProgramUI.MasterTerritoryMap;
            UpdateNavigationHistory(AllViews.TerritoriesMasterMapView);

            SelectedViewModel = TerritoriesMasterMapViewModel;
            SelectedTerritoriesView = TerritoriesMainViews.TerritoriesMasterMap;
        }

        public ICommand SelectTerritoriesCampaignsView => new RelayCommand(
            execute: SelectTerritoriesCampaignsViewExecute);

        private void SelectTerritoriesCampaignsViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Campaigns;
            UpdateNavigationHistory(AllViews.TerritoriesCampaignsView);

            // De-Select Previous Selected Campaign
            TerritoriesCampaignsViewModel.SelectedTerritoryCampaign = null;

            SelectedViewModel = TerritoriesCampaignsViewModel;
            SelectedTerritoriesView = TerritoriesMainViews.TerritoriesCampaigns;
        }

        public ICommand SelectTerritoriesSettingsView => new RelayCommand(
            execute: SelectTerritoriesSettingsViewExecute);

        private void SelectTerritoriesSettingsViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.TerritorySettings;
            UpdateNavigationHistory(AllViews.TerritoriesSettingsView);
            SelectedViewModel = TerritoriesSettingsViewModel;
            // SelectedTerritoriesView switches the section inside the territories area;
            // SelectedMainView is not changed here.
            SelectedTerritoriesView = TerritoriesMainViews.TerritoriesSettings;
        }

        public ICommand SelectTerritoryInformationView => new RelayCommand(
            execute: SelectTerritoryInformationViewExecute);

        /// <summary>
        /// Sub-tab selectors set SelectedTerritorySubView, which the list and list-and-map views
        /// read to restore this tab on re-entry.
        /// </summary>
        private void SelectTerritoryInformationViewExecute()
        {
            SelectedTerritorySubViewModel = TerritoryInformationViewModel;
            SelectedTerritorySubView = TerritorySubViews.TerritoryInformation;
        }

        public ICommand SelectTerritoryAddressesView => new RelayCommand(
            execute: SelectTerritoryAddressesViewExecute);

        /// <summary>
        /// Public unlike its siblings; besides switching the sub-tab it refreshes the address
        /// button style on the territories view model.
        /// </summary>
        public void SelectTerritoryAddressesViewExecute()
        {
            SelectedTerritorySubViewModel = TerritoryAddressesViewModel;
            SelectedTerritorySubView = TerritorySubViews.TerritoryAddresses;

            TerritoriesViewModel.SetAddressButtonStyle();
        }

        public ICommand SelectTerritoryAssignmentsView => new RelayCommand(
            execute: SelectTerritoryAssignmentsViewExecute);

        /// <summary>
        /// Sets the assignment records sub-tab and records it for restore on the next visit.
        /// </summary>
        private void SelectTerritoryAssignmentsViewExecute()
        {
            SelectedTerritorySubViewModel = TerritoryAssignmentsViewModel;
            SelectedTerritorySubView = TerritorySubViews.TerritoryAssignmentRecords;
        }

        public ICommand SelectTerritoryMapView => new RelayCommand(
            execute: SelectTerritoryMapViewExecute);

        private void SelectTerritoryMapViewExecute()
        {
            SelectedTerritorySubViewModel = TerritoryMapViewModel;
            SelectedTerritorySubView = TerritorySubViews.TerritoryMap;
        }
        #endregion

        #region App Events
        public ICommand SelectAppView => new RelayCommand<bool?>(
            execute: SelectAppViewExecute,
            canExecute: CanSelectAppViewExecute);

        private bool CanSelectAppViewExecute(bool? fromNavigationButtons = false)
        {
            // Adds a check that the congregation is not exported for the circuit overseer; a null
            // Congregation makes the bool? comparison with false yield false, so the command is
            // disabled then too.
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID)
                && JWSchedulerDataObject?.Congregation?.ExportedForCO == false;
        }

        private void SelectAppViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.NWPublisherApp;
            
            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.AppView);
            }
            
            // The app view model is prepared before the reminder dialog, so its state is ready
            // when the view appears after the dialog closes.
            AppViewModel.SetAppView();

            // Give users a warning to them to remember the PIN when they view the app for the first time in the session
            if (JWSchedulerDataObject?.CongregationApp.AppEnabled == true
                && JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected
                && JWSchedulerDataObject.UserAccess.CongregationSharingAccess != ViewAccessTypes.None
                && JWSchedulerDataObject.Settings.SeenCongregationPINMessage == false)
            {
                // Owning the dialog by the main window and binding it to this view model lets it
                // use the same ProgramUI text; ShowDialog blocks until the user closes it.
                AppCongregationPINReminderView appCongregationPINReminderView = new()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                appCongregationPINReminderView.ShowDialog();
                // The flag is set only after the dialog closes, so once true the reminder is not
                // shown again.
                JWSchedulerDataObject.Settings.SeenCongregationPINMessage = true;
            }
            
            SelectedViewModel = AppViewModel;
            SelectedMainView = MainViews.AppView;
        }

        public ICommand SelectSendAppDataView => new RelayCommand(
            execute: SelectSendAppDataViewExecute,
            canExecute: CanSelectSendAppDataViewExecute);

        private bool CanSelectSendAppDataViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectSendAppDataViewExecute()
        {
            // Finds the server whose ID matches Settings.AppServerID; no match or a match with ID
            // 0 counts as no server selected.
            var selectedAppServer = JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.AppServerID);
            if (selectedAppServer == null || selectedAppServer.ID == 0)
            {
                // With no usable server a warning dialog is shown and the current view, heading
                // and history stay as they were.
                CustomWarningInformationView appRegionMessageWarningView = new(JWSchedulerDataObject.ProgramUI.AppChangeAppRegionMessage)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                appRegionMessageWarningView.ShowDialog();
            }
            else
            {
                // Old notifications are cleared each time the send view is opened, so messages
                // from an earlier send are not shown again.
                AppSendDataViewModel.Notifications.Clear();
                MainHeading = JWSchedulerDataObject.ProgramUI.SendAppData;
                SelectedViewModel = AppSendDataViewModel;
                SelectedMainView = MainViews.AppView;
            }
        }

        public ICommand SelectReceiveAppDataView => new RelayCommand(
            execute: SelectReceiveAppDataViewExecute,
            canExecute: CanSelectReceiveAppDataViewExecute);

        /// <summary>
        /// Unlike the main app view, these app sub-view guards do not check the congregation ID or
        /// the exported state.
        /// </summary>
        private bool CanSelectReceiveAppDataViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectReceiveAppDataViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.ReceiveAppData;

            // Take the first available data
            AppDataToReceive? availableData = JWSchedulerDataObject.AppDataToReceiveSummary.FirstOrDefault();
            if (availableData != null)
            {
                JWSchedulerDataObject.SelectedAppDataToReceiveType = availableData.Type;
            }

            // The preview is built after the receive type is chosen, so it reflects the first
            // available data type.
            AppReceiveDataViewModel.SetPreviewText();

            SelectedViewModel = AppReceiveDataViewModel;
            SelectedMainView = MainViews.AppView;
        }

        public ICommand SelectAppPersonsView => new RelayCommand(
            execute: SelectAppPersonsViewExecute,
            canExecute: CanSelectAppPersonsViewExecute);

        private bool CanSelectAppPersonsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectAppPersonsViewExecute()
        {
            // The app persons, devices, settings and logs views change the heading and view
            // without recording navigation history.
            MainHeading = JWSchedulerDataObject.ProgramUI.AppPersons;
            SelectedViewModel = AppPersonsViewModel;
            SelectedMainView = MainViews.AppView;
        }

        public ICommand SelectAppDevicesView => new RelayCommand(
            execute: SelectAppDevicesViewExecute,
            canExecute: CanSelectAppDevicesViewExecute);

        private bool CanSelectAppDevicesViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectAppDevicesViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.AppDevices;
            SelectedViewModel = AppDevicesViewModel;
            SelectedMainView = MainViews.AppView;
        }

        public ICommand SelectAppSettingsView => new RelayCommand(
            execute: SelectAppSettingsViewExecute,
            canExecute: CanSelectAppSettingsViewExecute);

        private bool CanSelectAppSettingsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectAppSettingsViewExecute()
        {
            // FeaturesUpdated is reset on every entry, so it only reflects changes made during the
            // current visit to the settings view.
            AppSettingsViewModel.FeaturesUpdated = false;
            MainHeading = JWSchedulerDataObject.ProgramUI.AppSettings;
            SelectedViewModel = AppSettingsViewModel;
            SelectedMainView = MainViews.AppView;
        }

        public ICommand SelectAppLogsView => new RelayCommand(
            execute: SelectAppLogsViewExecute,
            canExecute: CanSelectAppLogsViewExecute);

        private bool CanSelectAppLogsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel;
        }

        private void SelectAppLogsViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.AppLogs;
            SelectedViewModel = AppLogsViewModel;
            SelectedMainView = MainViews.AppView;

            // The three log lists are replaced with new empty lists before ClearLogs runs, so no
            // earlier logs are shown when the view opens.
            AppLogsViewModel.AppDataSentLogs = new List<AppDataLog>();
            AppLogsViewModel.AppDataReceivedLogs = new List<AppDataLog>();
            AppLogsViewModel.AppDataImportedLogs = new List<AppDataLog>();
            AppLogsViewModel.ClearLogs();
        }
        #endregion

        #region Me (Publisher Settings)
        public ICommand SelectMeView => new RelayCommand<bool?>(
            execute: SelectMeViewExecute,
            canExecute: CanSelectMeViewExecute);

        private bool CanSelectMeViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel
                && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectMeViewExecute(bool? fromNavigationButtons = false)
        {
            // SetMe runs first because the heading below reads MeViewModel.Me.DisplayName.
            MeViewModel.SetMe();

            if (!fromNavigationButtons.GetValueOrDefault())
            {
                UpdateNavigationHistory(AllViews.MeView);
            }

            MainHeading = JWSchedulerDataObject.ProgramUI.Me;
            // A null Me or an empty or whitespace-only display name leaves the plain heading;
            // otherwise " (" + name + ")" is appended, e.g. a name of "A. B." gives the Me text
            // followed by " (A. B.)".
            if (!string.IsNullOrWhiteSpace(MeViewModel.Me?.DisplayName))
            {
                MainHeading += " (" + MeViewModel.Me.DisplayName + ")";
            }

            SelectedViewModel = MeViewModel;
            SelectedMainView = MainViews.MeView;
        }
        #endregion
    }
}
