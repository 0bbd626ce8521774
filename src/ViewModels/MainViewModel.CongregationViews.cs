/*
 * Provides the main view model's commands for starting a congregation from generated sample data,
 * clearing data before restoring a shared congregation, deleting the current congregation, and
 * switching among the congregation-area views. Each command property builds a RelayCommand around
 * an Execute method, and most pair it with a CanExecute check. That check requires a selected view
 * model other than the welcome and getting-started views, plus a valid congregation ID. The
 * Execute methods set the heading, main view and selected view model, and record navigation
 * history unless passed true. The sharing and field service report views also restore whichever
 * sub-view was last chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MicroMvvm;
using System.Windows;
using JW_Scheduler.Models;
using System.Windows.Input;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Helpers;
using JW_Scheduler.DataConnection;
using System.Threading.Tasks;
using JW_Scheduler.UI_Objects.Enums;
using System.Windows.Controls;
using ThinkGeo.UI.Wpf;
using System.Globalization;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using ThinkGeo.Core;
using CsvHelper;
using System.IO.Compression;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Cryptography;
using System.ComponentModel.DataAnnotations;
using Firebase.Storage;
using System.Net.Mail;
using System.Net.NetworkInformation;
using Syncfusion.Windows.Tools.Controls;
using System.Runtime.CompilerServices;
using System.Diagnostics.Eventing.Reader;
using System.Net.Http;
using System.Net.Http.Headers;
using Google;
using System.Runtime;



namespace JW_Scheduler.ViewModels
{
    partial class MainViewModel : ObservableObject
    {
        #region New Congregation fom sample data

        /// <summary>
        /// Each read of this property returns a new RelayCommand wrapping the sample-congregation
        /// routine, with no CanExecute check, so it is always available.
        /// </summary>
        public ICommand SampleCongregation
        {
            get
            {
                return new RelayCommand(new Action(SampleCongregationExecute));
            }
        }

        /// <summary>
        /// Builds a complete sample congregation in a fixed order. Confirm if persons exist, clear
        /// and maintain data, unlock access, reload, create the ID and congregation, generate
        /// sample data, then run each auto-assigner and submit past reports. Later steps depend on
        /// the earlier ones: the auto-assigners need the generated persons and schedules, so
        /// reordering them would leave nothing to assign.
        /// </summary>
        private async void SampleCongregationExecute()
        {
            // Check if data already exists.
            if (JWSchedulerDataObject.PersonsList.Count() > 0)
            {
                // The warning is shown only when at least one person already exists; an empty
                // database goes straight to clearing without a prompt.
                CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.ExistingPersonsFound, JWSchedulerDataObject.ProgramUI.AreYouSure)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                // Both false and null dialog results cancel, so closing the dialog without
                // confirming leaves existing data untouched.
                if (customWarningSmallView.ShowDialog() != true)
                {
                    return;
                }
            }

            // Clear current data.
            await JWSchedulerDataObject.ClearCurrentDataAsync(true);

            // Maintenance runs on a worker thread after the clear, so it operates on the emptied
            // data set rather than the old one.
            await Task.Run(() => DataMaintenance.PerformDataMaintenance(JWSchedulerDataObject));

            // Unlock settings.
            UserAccess userAccess = new UserAccess();
            // Every access right is unlocked and applied before the sample data is generated and
            // auto-assigned, so the sample congregation starts with no feature restricted.
            userAccess.UnlockAll();
            JWSchedulerDataObject.UpdateUserAccess(userAccess);

            // Mark as processing.
            IsProcessingOpenCongregation = true;

            // Reset all other variable data.
            var result = await Task.Run(() => JWSchedulerDataObject.LoadMyData(new Stopwatch(), false));

            // Create congregation ID.
            string congregationID = await Task.Run(() => HelperMethods.GenerateUniqueCongregationID(JWSchedulerDataObject));

            // Assign congregation.
            Congregation congregation = new Congregation() { ID = congregationID, Sample = true , LanguageCode = "E"};
            // The ID is generated first because the Congregation object is created with it and
            // marked as sample data before being stored.
            await Task.Run(() => JWSchedulerDataObject.UpdateCongregation(congregation, false));

            // Create sample data.
            await Task.Run(() => SampleCongregationGenerator.GenerateSampleData(JWSchedulerDataObject));
            // Progress is raised by 5 after sample generation and after each of the five
            // auto-assign stages below, for 30 points added in this method in total.
            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Create CLM Assignments.
            foreach (CLMSchedule schedule in JWSchedulerDataObject.CLMSchedulesList.OrderBy(x => x.Date))
            {
                // Schedules are taken in ascending date order and each auto-assign is awaited
                // before the next starts, so no two run at the same time and earlier dates are
                // processed first.
                await Task.Run(() => CLMViewModel.SetAutoAssign(schedule));
            }

            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Assign some public talks locally.
            await Task.Run(() => 
            {
                // The start date is the Saturday GetNextWeekday returns for the date three months
                // before today's UTC date; 26 and the four flags are passed straight to the local
                // public talks auto-assigner.
                PublicTalksLocalViewModel.SetAutoAssign(
                    HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3),
                        DayOfWeek.Saturday),
                        26, true, true, false, false);
            });

            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Assign some duties.
            List<int> dutiesToAutoAssign = new List<int> { 28, 30, 32, 34, 35, 38, 40 };
            // Only the seven duty IDs in the list are auto-assigned, by week, starting from the
            // Monday found from three months before today's UTC date, with a count argument of 26.
            await Task.Run(() => DutiesScheduleViewModel.ProcessAutoAssign(
                HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3),
                    DayOfWeek.Monday),
                    26, DutyAssignByPeriods.Week, dutiesToAutoAssign));

            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Assign Cleaning.
            await Task.Run(() => CleaningScheduleViewModel.SetAutoAssign(
                HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3),
                    DayOfWeek.Monday),
                    26,
                    ScheduleAssignToTypes.FieldServiceGroup,
                    true, false, true, false, false, false, false, false));
            // Cleaning is assigned to field service groups from the same Monday start and count as
            // duties, with the first and third of the eight flags set to true.
            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Assign Garden Care.
            await Task.Run(() => GardenCareViewModel.SetAutoAssign(
                HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-3),
                    DayOfWeek.Monday), 8, ScheduleAssignToTypes.FieldServiceGroup));
            // Garden care uses the same Monday start but a count of 8, assigned by field service
            // group.
            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Create sample Field Service Reports

            foreach (CongregationFieldServiceReport fsr in
                JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date >= ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE 
                    && x.Date <= DateTime.Now.AddMonths(-1)).OrderBy(x => x.Date))
            {
                // Only reports dated between the record-keeping start constant and one month
                // before now, local time, are submitted, oldest first. A report dated in the
                // current month is therefore left unsubmitted.
                await Task.Run(() => CongregationFieldServiceReportViewModel.ProcessSubmitFieldServiceReport(fsr));
            }

            // The processing flag is cleared only after every report is submitted, then the
            // congregation information view is opened with its default argument, so the visit is
            // added to navigation history.
            IsProcessingOpenCongregation = false;
            SelectCongregationInformationViewExecute();
        }

        #endregion

        #region Open congregation data

        /// <summary>
        /// Each read creates a new command that prepares the program for restoring a congregation
        /// through sharing; it has no CanExecute check.
        /// </summary>
        public ICommand OpenCongregationFromSharing
        {
            get
            {
                return new RelayCommand(new Action(OpenCongregationFromSharingExecute));
            }
        }

        /// <summary>
        /// Clears local data, resets both sharing connectors to not connected with empty errors,
        /// re-allows sending a verification code, and then opens the sharing view. A prompt is
        /// shown first if a congregation exists.
        /// </summary>
        private async void OpenCongregationFromSharingExecute()
        {
            // Check if data already exists.
            if (JWSchedulerDataObject.Congregation != null)
            {
                // A null ID still compares unequal to the empty string, so the prompt is shown;
                // only an exactly empty ID skips it.
                if (JWSchedulerDataObject?.Congregation?.ID!= "")
                {
                    CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.RestoreCongregationOverwriteExisting, JWSchedulerDataObject.ProgramUI.AreYouSure)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };
                    // Anything other than an explicit true result, including closing the dialog,
                    // aborts before any data is cleared.
                    if (customWarningSmallView.ShowDialog() != true)
                    {
                        return;
                    }
                }
            }

            // Data is cleared before the connectors are reset, so the sharing view opens with no
            // local congregation and both connectors disconnected.
            await JWSchedulerDataObject.ClearCurrentDataAsync(true);

            // Connector settings.
            JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.NotConnected;
            // Clearing the error message keeps a failure from an earlier session from showing in
            // the sharing view.
            JWSchedulerDataObject.SharingConnector.ErrorMessage = "";

            // The second connector is reset the same way as the first, so neither carries state
            // into the new sharing attempt.
            JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.NotConnected;
            JWSchedulerDataObject.SharingConnector1.ErrorMessage = "";

            // Enable sending new verification code.
            CongregationSharingViewModel.VerificationCodeReSent = false;

            // The view is opened directly rather than through its command, so its CanExecute
            // conditions are not checked here.
            SelectCongregationSharingViewExecute();
        }

        #endregion

        #region Delete congregation data

        public ICommand DeleteCongregationCommand
        {
            get
            {
                // The command is enabled only while the current congregation has a non-blank ID.
                return new RelayCommand(new Action(DeleteCongregation), new Func<bool>(CanDeleteCongregationExecute));
            }
        }

        private bool CanDeleteCongregationExecute()
        {
            // A null data object, null congregation, null ID, empty ID or whitespace-only ID all
            // disable deletion.
            return !String.IsNullOrWhiteSpace(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Asks for confirmation, clears all data including the congregation, and returns to the
        /// welcome view.
        /// </summary>
        private async void DeleteCongregationExecute()
        {
            // Get confirmation.
            CustomWarningSmallView customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.ConfirmDeleteCongregationMessage, JWSchedulerDataObject.ProgramUI.AreYouSure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            // Only an explicit false result cancels here; a null result continues to the clear.
            if (customWarningSmallView.ShowDialog() == false)
            {
                return;
            }

            // Clear all data.
            await JWSchedulerDataObject.ClearCurrentDataAsync(true);

            // Return to Welcome view.
            SelectedViewModel = WelcomeViewModel;
        }

        #endregion

        #region Congregation

        #region Select Congregation View (select default view)

        /// <summary>
        /// Generic command whose bool? argument is passed through to both the check and the execute
        /// method.
        /// </summary>
        public ICommand SelectCongregationView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectCongregationViewExecute), new Predicate<bool?>(CanSelectCongregationViewExecute));
            }
        }

        /// <summary>
        /// Unlike the other congregation checks, this one does not exclude the getting-started view
        /// or test the ID. That lets it run before a congregation exists and route to getting
        /// started.
        /// </summary>
        private bool CanSelectCongregationViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel;
        }

        /// <summary>
        /// Restores the remembered congregation sub-view, refreshing its data first, then picks the
        /// main view model by ID validity. No navigation history is recorded here.
        /// </summary>
        private void SelectCongregationViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Congregation;
            SelectedMainView = MainViews.CongregationView;
            // Overview is chosen only for that exact setting; every other value, including the
            // calendar one, falls to the default branch and shows the calendar.
            switch (JWSchedulerDataObject.Settings.SelectedCongregationView)
            {
                case CongregationViews.Overview:
                    CongregationOverviewViewModel.RefreshAllData();
                    SelectedCongregationViewModel = CongregationOverviewViewModel;
                    break;
                default:
                    CongregationCalendarViewModel.AddCalendarEvents();
                    SelectedCongregationViewModel = CongregationCalendarViewModel;
                    break;
            }
            // An invalid or missing ID sends the user to getting started even though the
            // congregation sub-view was already set above.
            if (!HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                SelectedViewModel = GettingStartedViewModel;
            }
            else
            {
                SelectedViewModel = CongregationViewModel;
            }
        }

        #endregion

        #region Select Congregation Overview View

        /// <summary>
        /// Switches the congregation area to its overview sub-view and remembers that choice in
        /// settings.
        /// </summary>
        public ICommand SelectCongregationOverviewView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationOverviewViewExecute), new Func<bool>(CanSelectCongregationOverviewViewExecute));
            }
        }

        private bool CanSelectCongregationOverviewViewExecute()
        {
            // Enabled only when a non-welcome, non-getting-started view is shown and the
            // congregation ID passes validation.
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectCongregationOverviewViewExecute()
        {
            // Data is refreshed before the view model is assigned, so the overview is not shown
            // with stale figures.
            CongregationOverviewViewModel.RefreshAllData();
            SelectedCongregationViewModel = CongregationOverviewViewModel;
            // Stored so SelectCongregationViewExecute reopens the overview next time.
            JWSchedulerDataObject.Settings.SelectedCongregationView = CongregationViews.Overview;
        }

        #endregion

        #region Select Congregation Calendar View

        /// <summary>
        /// Switches the congregation area to the calendar sub-view and remembers that choice.
        /// </summary>
        public ICommand SelectCongregationCalendarView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationCalendarViewExecute), new Func<bool>(CanSelectCongregationCalendarViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the overview: a valid ID and a view other than welcome or getting started.
        /// </summary>
        private bool CanSelectCongregationCalendarViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        private void SelectCongregationCalendarViewExecute()
        {
            // Calendar events are added before the view model is selected, so the calendar has its
            // events when it appears.
            CongregationCalendarViewModel.AddCalendarEvents();
            SelectedCongregationViewModel = CongregationCalendarViewModel;
            // Any value other than Overview makes SelectCongregationViewExecute show the calendar,
            // and this stores the calendar value explicitly.
            JWSchedulerDataObject.Settings.SelectedCongregationView = CongregationViews.Calendar;
        }

        #endregion

        #region Select Congregation Information View

        /// <summary>
        /// Generic command taking a bool? that controls whether navigation history is updated.
        /// </summary>
        public ICommand SelectCongregationInformationView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectCongregationInformationViewExecute), new Predicate<bool?>(CanSelectCongregationInformationViewExecute));
            }
        }

        /// <summary>
        /// Enabled only for a valid congregation ID while neither the welcome nor the
        /// getting-started view is showing.
        /// </summary>
        private bool CanSelectCongregationInformationViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// The sample-congregation routine calls this directly with its default argument, so that
        /// visit is recorded in history.
        /// </summary>
        private void SelectCongregationInformationViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CongregationInformation;
            SelectedMainView = MainViews.CongregationView;
            // A true argument skips history recording; null or false, including the default,
            // records the view.
            if (fromNavigationButtons == null || (bool)fromNavigationButtons == false)
            {
                UpdateNavigationHistory(AllViews.CongregationCongregationInformationView);
            }
            SelectedViewModel = CongregationInformationViewModel;
        }

        #endregion

        #region Select Congregation Sharing View

        /// <summary>
        /// Opens congregation sharing and then restores the sharing sub-view last selected.
        /// </summary>
        public ICommand SelectCongregationSharingView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectCongregationSharingViewExecute), new Predicate<bool?>(CanSelectCongregationSharingViewExecute));
            }
        }

        /// <summary>
        /// Besides the usual gate, the congregation must have ExportedForCO equal to false. A null
        /// congregation gives null, which is not false, so the command is disabled.
        /// </summary>
        private bool CanSelectCongregationSharingViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID)
                && JWSchedulerDataObject?.Congregation?.ExportedForCO == false;
        }

        /// <summary>
        /// Sets the heading with null-conditional access, records history unless passed true,
        /// prepares the sharing view model, and then shows the remembered sub-view.
        /// </summary>
        private void SelectCongregationSharingViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject?.ProgramUI?.CongregationSharing;
            SelectedMainView = MainViews.CongregationView;
            if (fromNavigationButtons == null || (bool)fromNavigationButtons == false)
            {
                UpdateNavigationHistory(AllViews.CongregationSharingView);
            }

            // The sharing view model is prepared before it is selected, so it has its state set
            // when it becomes visible.
            CongregationSharingViewModel.SetCongregationSharingView();

            SelectedViewModel = CongregationSharingViewModel;

            // The Overview value and any unlisted value both fall to the default branch, which
            // rebuilds the overview.
            switch (SelectedCongregationSharingView)
            {
                case CongregationSharingViews.SharedPersonsView:
                    SelectCongregationSharingSharedPersonsViewExecute();
                    break;
                case CongregationSharingViews.SharingLogsView:
                    SelectCongregationSharingSharingLogsViewExecute();
                    break;
                case CongregationSharingViews.SharingProblemsView:
                    SelectCongregationSharingSharingProblemsViewExecute();
                    break;
                default:
                    SelectCongregationSharingOverviewViewExecute();
                    break;
            }
        }

        /// <summary>
        /// Command for the sharing overview sub-view.
        /// </summary>
        public ICommand SelectCongregationSharingOverviewView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationSharingOverviewViewExecute), new Func<bool>(CanSelectCongregationSharingOverviewViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the other congregation views: a valid ID and a view other than welcome or
        /// getting started.
        /// </summary>
        private bool CanSelectCongregationSharingOverviewViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Each visit rebuilds the persons' user access edit list, so the overview reflects the
        /// current persons every time it is shown.
        /// </summary>
        private void SelectCongregationSharingOverviewViewExecute()
        {
            SelectedCongregationSharingViewModel = CongregationSharingOverviewViewModel;
            CongregationSharingOverviewViewModel.CreatePersonsUserAccessEditList();
            SelectedCongregationSharingView = CongregationSharingViews.OverviewView;
        }

        /// <summary>
        /// Command for the list of persons the congregation is shared with.
        /// </summary>
        public ICommand SelectCongregationSharingSharedPersonsView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationSharingSharedPersonsViewExecute), new Func<bool>(CanSelectCongregationSharingSharedPersonsViewExecute));
            }
        }

        /// <summary>
        /// Enabled only for a valid congregation ID outside the welcome and getting-started views.
        /// </summary>
        private bool CanSelectCongregationSharingSharedPersonsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Selecting this sub-view also stores it, so the next opening of the sharing view returns
        /// here.
        /// </summary>
        private void SelectCongregationSharingSharedPersonsViewExecute()
        {
            SelectedCongregationSharingViewModel = CongregationSharingSharedPersonsViewModel;
            SelectedCongregationSharingView = CongregationSharingViews.SharedPersonsView;
        }

        /// <summary>
        /// Command for the sharing logs sub-view.
        /// </summary>
        public ICommand SelectCongregationSharingSharingLogsView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationSharingSharingLogsViewExecute), new Func<bool>(CanSelectCongregationSharingSharingLogsViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the other sharing sub-views.
        /// </summary>
        private bool CanSelectCongregationSharingSharingLogsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Local logs are loaded and the view is shown before the remote load is awaited. The user
        /// sees local entries at once, and the method returns to the UI thread while the
        /// congregation-wide logs load.
        /// </summary>
        private async void SelectCongregationSharingSharingLogsViewExecute()
        {
            // Load local logs.
            CongregationSharingSharingLogsViewModel.LoadSharingLogsLocal();

            // Select view.
            SelectedCongregationSharingViewModel = CongregationSharingSharingLogsViewModel;
            SelectedCongregationSharingView = CongregationSharingViews.SharingLogsView;

            // Load the whole congregation's logs from the sharing server.
            await CongregationSharingSharingLogsViewModel.LoadSharingLogsAllCongregation();
        }

        /// <summary>
        /// Command for the sharing problems sub-view.
        /// </summary>
        public ICommand SelectCongregationSharingSharingProblemsView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationSharingSharingProblemsViewExecute), new Func<bool>(CanSelectCongregationSharingSharingProblemsViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the other sharing sub-views.
        /// </summary>
        private bool CanSelectCongregationSharingSharingProblemsViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Only switches the view model and stores the choice; no data is loaded here.
        /// </summary>
        private void SelectCongregationSharingSharingProblemsViewExecute()
        {
            SelectedCongregationSharingViewModel = CongregationSharingSharingProblemsViewModel;
            SelectedCongregationSharingView = CongregationSharingViews.SharingProblemsView;
        }

        #endregion

        #region Select Information Board View

        /// <summary>
        /// Generic command that opens the information board and shows its introductory message
        /// once.
        /// </summary>
        public ICommand SelectInformationBoardView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectInformationBoardViewExecute), new Predicate<bool?>(CanSelectInformationBoardViewExecute));
            }
        }

        /// <summary>
        /// Enabled only for a valid congregation ID outside the welcome and getting-started views.
        /// </summary>
        private bool CanSelectInformationBoardViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// The view model is assigned before the message dialog opens, so the board is already
        /// visible behind the modal message.
        /// </summary>
        private void SelectInformationBoardViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.InformationBoard;
            SelectedMainView = MainViews.CongregationView;
            if (fromNavigationButtons == null || (bool)fromNavigationButtons == false)
            {
                UpdateNavigationHistory(AllViews.CongregationInformationBoardView);
            }
            SelectedViewModel = InformationBoardViewModel;
            // The flag is set only after ShowDialog returns, so the message appears on each visit
            // until it has been dismissed once.
            if (!JWSchedulerDataObject.Settings.SeenInformationBoardMessage)
            {
                CustomMessageInformationMedium customMessageInformationMedium = new CustomMessageInformationMedium(
                    JWSchedulerDataObject.ProgramUI.InformationBoardMessage1, JWSchedulerDataObject.ProgramUI.InformationBoardMessage2, JWSchedulerDataObject.ProgramUI.InformationBoardMessage3)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                customMessageInformationMedium.ShowDialog();
                JWSchedulerDataObject.Settings.SeenInformationBoardMessage = true;
            }
        }

        #endregion

        #region Select Congregation Events

        /// <summary>
        /// Generic command for the congregation events view.
        /// </summary>
        public ICommand SelectCongregationEventsView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectCongregationEventsViewExecute), new Predicate<bool?>(CanSelectCongregationEventsViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the other congregation views.
        /// </summary>
        private bool CanSelectCongregationEventsViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Sets heading and main view, records history unless passed true, then selects the events
        /// view model.
        /// </summary>
        private void SelectCongregationEventsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CongregationEvents;
            SelectedMainView = MainViews.CongregationView;
            if (fromNavigationButtons == null || (bool)fromNavigationButtons == false)
            {
                UpdateNavigationHistory(AllViews.CongregationEventsView);
            }
            SelectedViewModel = CongregationEventsViewModel;
        }

        #endregion

        #region Select Congregation Field Service Report View

        /// <summary>
        /// Generic command for the field service report view, which restores its last chosen
        /// sub-view.
        /// </summary>
        public ICommand SelectCongregationFieldServiceReportView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectCongregationFieldServiceReportViewExecute), new Predicate<bool?>(CanSelectCongregationFieldServiceReportViewExecute));
            }
        }

        /// <summary>
        /// Enabled only for a valid congregation ID outside the welcome and getting-started views.
        /// </summary>
        private bool CanSelectCongregationFieldServiceReportViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Sub-view and history are set first, then the current month's report is chosen and all
        /// data is set before the view model is shown.
        /// </summary>
        private void SelectCongregationFieldServiceReportViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CongregationFieldServiceReportS1;
            // Any value other than Congregation or JWorg, including Publishers, selects the
            // publishers sub-view.
            switch (SelectedCongregationFieldServiceReportView)
            {
                case CongregationFieldServiceReportViews.Congregation:
                    SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportCongregationViewModel;
                    break;
                case CongregationFieldServiceReportViews.JWorg:
                    SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportJWorgViewModel;
                    break;
                default:
                    SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportPublishersViewModel;
                    break;
            }
            if (fromNavigationButtons == null || (bool)fromNavigationButtons == false)
            {
                UpdateNavigationHistory(AllViews.CongregationFieldServiceReportView);
            }
            // Matches on the local month and year. If no report exists for the current month,
            // FirstOrDefault leaves the selection null.
            CongregationFieldServiceReportViewModel.SelectedCongregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Month == DateTime.Now.Month && x.Date.Year == DateTime.Now.Year);
            // SetAllData runs after the selection is assigned, so it works from the current
            // month's report or from null when none matched.
            CongregationFieldServiceReportViewModel.SetAllData();
            SelectedViewModel = CongregationFieldServiceReportViewModel;
            SelectedMainView = MainViews.CongregationView;
        }

        #region Select Congregation Field Service Report Congregation View

        /// <summary>
        /// Command for the congregation-totals sub-view of field service reports.
        /// </summary>
        public ICommand SelectCongregationFieldServiceReportCongregationView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationFieldServiceReportCongregationViewExecute), new Func<bool>(CanSelectCongregationFieldServiceReportCongregationViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the parent field service report command.
        /// </summary>
        private bool CanSelectCongregationFieldServiceReportCongregationViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Storing the choice makes the parent view reopen this sub-view next time.
        /// </summary>
        private void SelectCongregationFieldServiceReportCongregationViewExecute()
        {
            SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportCongregationViewModel;
            SelectedCongregationFieldServiceReportView = CongregationFieldServiceReportViews.Congregation;
        }
        #endregion

        #region Select Congregation Field Service Report JWorg View

        /// <summary>
        /// Command for the JWorg sub-view of field service reports.
        /// </summary>
        public ICommand SelectCongregationFieldServiceReportJWorgView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationFieldServiceReportJWorgViewExecute), new Func<bool>(CanSelectCongregationFieldServiceReportJWorgViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the parent field service report command.
        /// </summary>
        private bool CanSelectCongregationFieldServiceReportJWorgViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Storing the choice makes the parent view reopen this sub-view next time.
        /// </summary>
        private void SelectCongregationFieldServiceReportJWorgViewExecute()
        {
            SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportJWorgViewModel;
            SelectedCongregationFieldServiceReportView = CongregationFieldServiceReportViews.JWorg;
        }
        #endregion

        #region Select Congregation Field Service Publishers View

        /// <summary>
        /// Command for the publishers sub-view, which is also the parent view's default.
        /// </summary>
        public ICommand SelectCongregationFieldServiceReportPublishersView
        {
            get
            {
                return new RelayCommand(new Action(SelectCongregationFieldServiceReportPublishersViewExecute), new Func<bool>(CanSelectCongregationFieldServiceReportPublishersViewExecute));
            }
        }

        /// <summary>
        /// Same gate as the parent field service report command.
        /// </summary>
        private bool CanSelectCongregationFieldServiceReportPublishersViewExecute()
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }

        /// <summary>
        /// Storing Publishers explicitly matches the parent's default branch, so the outcome is the
        /// same either way.
        /// </summary>
        private void SelectCongregationFieldServiceReportPublishersViewExecute()
        {
            SelectedCongregationFieldServiceReportViewModel = CongregationFieldServiceReportPublishersViewModel;
            SelectedCongregationFieldServiceReportView = CongregationFieldServiceReportViews.Publishers;
        }
        #endregion

        #endregion

        #region Select Groups and Family Views

        /// <summary>
        /// Generic command for groups and families, built from the bool? execute method and the
        /// check below.
        /// </summary>
        public ICommand SelectGroupsAndFamiliesView
        {
            get
            {
                return new RelayCommand<bool?>(new Action<bool?>(SelectGroupsAndFamiliesViewExecute), new Predicate<bool?>(CanSelectGroupsAndFamiliesViewExecute));
            }
        }

        /// <summary>
        /// Enabled only for a valid congregation ID while neither the welcome nor the
        /// getting-started view is showing.
        /// </summary>
        private bool CanSelectGroupsAndFamiliesViewExecute(bool? fromNavigationButtons = false)
        {
            return SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel
                && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);
        }
        #endregion


        #endregion
    }
}
