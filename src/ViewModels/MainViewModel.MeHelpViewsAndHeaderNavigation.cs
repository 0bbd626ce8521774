using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JW_Scheduler.ViewModels;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System.Windows.Input;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Helpers;
using MicroMvvm;
using JW_Scheduler.Views;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;

namespace JW_Scheduler.ViewModels
{
    /// <summary>
    /// Holds, sets and checks  State of which child ViewModel is selected and shown
    /// </summary>
    partial class MainViewModel : ObservableObject
    {
        #region MainViews_SelectionViewModel

        /// <summary>
        /// The command to select the "SelectTasks" view
        /// </summary>
        public ICommand SelectTasksView
        {
            get
            {
                // Each read of the property builds a new RelayCommand. The bool? parameter is
                // forwarded both to the can-execute check, which ignores it, and to the execute
                // method.
                return new RelayCommand<bool?>(param => SelectTasksViewExecute(param), param => CanSelectTasksViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectTasksView can be executed
        /// </summary>
        /// <returns>Returns true if SelectTasksView can be executed</returns>
        private bool CanSelectTasksViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                // This is a lifted comparison. A null data object or congregation gives null, and
                // null == false is false, so the command is disabled. Only an ExportedForCO value
                // of exactly false enables Tasks, Registration and Email.
                return JWSchedulerDataObject?.Congregation?.ExportedForCO == false;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectTasksView
        /// </summary>
        private void SelectTasksViewExecute(bool? fromNavigationButtons = false)
        {
            // Null-conditional access here means a null data object or ProgramUI leaves
            // MainHeading null instead of throwing.
            MainHeading = JWSchedulerDataObject?.ProgramUI?.Tasks;
            SelectedMainView = MainViews.MeView;
            // A true parameter skips recording the view in navigation history. False, or null when
            // the binding supplies no CommandParameter, records it.
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.MeTasksView);
            SelectedViewModel = TasksViewModel;
            // Reopens the sub-view chosen last. Any value other than UserTasksView falls back to
            // the automatic tasks view.
            if (SelectedTasksView == TasksViews.UserTasksView)
                SelectTasksUserViewExecute();
            else
                SelectTasksAutomaticViewExecute();
        }

        /// <summary>
        /// Return SelectTasksUserView command
        /// </summary>
        public ICommand SelectTasksUserView
        {
            get
            {
                return new RelayCommand(SelectTasksUserViewExecute, CanSelectTasksUserViewExecute);
            }
        }

        /// <summary>
        /// Returns true if SelectTasksUserView can be executed
        /// </summary>
        /// <returns>Returns true if SelectTasksUserView can be executed</returns>
        private bool CanSelectTasksUserViewExecute()
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                // Same gate as the Tasks view but without the ExportedForCO rule, so the user and
                // automatic sub-views stay selectable whatever that flag holds.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectTasksUserView
        /// </summary>
        private void SelectTasksUserViewExecute()
        {
            // These two assignments keep SelectedTasksViewModel and SelectedTasksView in step.
            // SelectTasksViewExecute reads SelectedTasksView to decide which one to restore.
            SelectedTasksViewModel = TasksUserViewModel;
            SelectedTasksView = TasksViews.UserTasksView;
        }

        /// <summary>
        /// Return SelectTasksAutomaticView command
        /// </summary>
        public ICommand SelectTasksAutomaticView
        {
            get
            {
                return new RelayCommand(SelectTasksAutomaticViewExecute, CanSelectTasksAutomaticViewExecute);
            }
        }

        /// <summary>
        /// Returns true if SelectTasksAutomaticView can be executed
        /// </summary>
        /// <returns>Returns true if SelectTasksAutomaticView can be executed</returns>
        private bool CanSelectTasksAutomaticViewExecute()
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectTasksAutomaticView
        /// </summary>
        private void SelectTasksAutomaticViewExecute()
        {
            SelectedTasksViewModel = TasksAutomaticViewModel;
            SelectedTasksView = TasksViews.AutomaticTasksView;
        }

        /// <summary>
        /// The command to select the "SelectRegistrationView" view
        /// </summary>
        public ICommand SelectRegistrationView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectRegistrationViewExecute(param), param => CanSelectRegistrationViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectRegistrationView can be executed
        /// </summary>
        /// <returns>Returns true if SelectRegistrationView can be executed</returns>
        private bool CanSelectRegistrationViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                return JWSchedulerDataObject?.Congregation?.ExportedForCO == false;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectRegistrationView
        /// </summary>
        private void SelectRegistrationViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Registration;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.MeRegistrationView);
            // Runs on every visit, before the registration view model becomes the selected one.
            RegistrationViewModel.SetLimitedFinancialMeans();
            SelectedViewModel = RegistrationViewModel;
            SelectedMainView = MainViews.MeView;
        }

        /// <summary>
        /// The command to select the "SelectMeViewAlertsView" view
        /// </summary>
        public ICommand SelectMeViewAlertsView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectMeViewAlertsViewExecute(param), param => CanSelectMeViewAlertsViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectMeViewAlertsView can be executed
        /// </summary>
        /// <returns>Returns true if SelectMeViewAlertsView can be executed</returns>
        private bool CanSelectMeViewAlertsViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                // Alerts and Settings use the congregation ID gate but not the ExportedForCO rule.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectMeViewAlertsView
        /// </summary>
        private void SelectMeViewAlertsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.MeViewAlerts;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.MeViewAlertsView);
            SelectedViewModel = MeViewAlertsViewModel;
            SelectedMainView = MainViews.MeView;
        }

        /// <summary>
        /// The command to select the "SelectSettingsView" view
        /// </summary>
        public ICommand SelectSettingsView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectSettingsViewExecute(param), param => CanSelectSettingsViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectSettingsView can be executed
        /// </summary>
        /// <returns>Returns true if SelectSettingsView can be executed</returns>
        private bool CanSelectSettingsViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectSettingsView
        /// </summary>
        private void SelectSettingsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Settings;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.MeSettingsView);
            SelectedViewModel = SettingsViewModel;
            SelectedMainView = MainViews.MeView;
        }

        /// <summary>
        /// The command to select the "SelectUpdatesView" view
        /// </summary>
        public ICommand SelectUpdatesView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectUpdatesViewExecute(param), param => CanSelectUpdatesViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectUpdatesView can be executed
        /// </summary>
        /// <returns>Returns true if SelectUpdatesView can be executed</returns>
        private bool CanSelectUpdatesViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
            {
                // There is no congregation ID check, so Updates can be opened as soon as any view
                // other than Welcome or GettingStarted is shown.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectUpdatesView
        /// </summary>
        private void SelectUpdatesViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Updates;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.MeUpdatesView);
            SelectedViewModel = UpdatesViewModel;
            SelectedMainView = MainViews.MeView;
        }

        /// <summary>
        /// The command to select the "SelectPrintingView" view
        /// </summary>
        public ICommand SelectPrintingView
        {
            get
            {
                return new RelayCommand(SelectPrintingViewExecute, CanSelectPrintingViewExecute);
            }
        }

        /// <summary>
        /// Checks if SelectPrintingView can be executed
        /// </summary>
        /// <returns>Returns true if SelectPrintingView can be executed</returns>
        private bool CanSelectPrintingViewExecute()
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is empty.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && JWSchedulerDataObject?.Congregation?.ID != "")
            {
                // This compares only against the empty string, not through IsCongregationIDValid
                // as the other gates do. A null congregation or ID therefore makes the comparison
                // true, and ExportedForCO is not checked.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectPrintingView
        /// </summary>
        private void SelectPrintingViewExecute()
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Printing;
            // Chart data is reloaded on every visit, before the view model is shown. This command
            // takes no parameter and never records navigation history.
            PrintingViewModel.LoadChartData();
            SelectedViewModel = PrintingViewModel;
            SelectedMainView = MainViews.PrintingView;
        }

        /// <summary>
        /// The command to select the "SelectSaveAndPrintView" view
        /// </summary>
        public ICommand SelectSaveAndPrintView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectSaveAndPrintViewExecute(param), param => CanSelectSaveAndPrintViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectSaveAndPrintView can be executed
        /// </summary>
        /// <returns>Returns true if SelectSaveAndPrintView can be executed</returns>
        private bool CanSelectSaveAndPrintViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is empty.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && JWSchedulerDataObject?.Congregation?.ID != "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectSaveAndPrintView
        /// </summary>
        private void SelectSaveAndPrintViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.SavePrintAndEmailReports;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.PrintingView);
            SelectedViewModel = SaveAndPrintViewModel;
            SelectedMainView = MainViews.PrintingView;
        }

        /// <summary>
        /// The command to select the "SelectEmailView" view
        /// </summary>
        public ICommand SelectEmailView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectEmailViewExecute(param), param => CanSelectEmailViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectEmailView can be executed
        /// </summary>
        /// <returns>Returns true if SelectEmailView can be executed</returns>
        private bool CanSelectEmailViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel or GettingStartedViewModel or if Congregation ID is invalid.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                return JWSchedulerDataObject?.Congregation?.ExportedForCO == false;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectEmailView
        /// </summary>
        private void SelectEmailViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Email;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.EmailView);
            SelectedViewModel = EmailViewModel;
            // Email, printing and save-and-print all share the PrintingView main view, and only
            // the view model differs.
            SelectedMainView = MainViews.PrintingView;
        }

        /// <summary>
        /// The command to select the "SelectHelpView" view
        /// </summary>
        public ICommand SelectHelpView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectHelpViewExecute(param), param => CanSelectHelpViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectHelpView can be executed
        /// </summary>
        /// <returns>Returns true if SelectHelpView can be executed</returns>
        private bool CanSelectHelpViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel)
            {
                // Help views exclude only Welcome, so they stay reachable from GettingStarted and
                // without a valid congregation ID.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectHelpView
        /// </summary>
        private void SelectHelpViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Help;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.HelpView);
            SelectedViewModel = HelpViewModel;
            // All help views share MainViews.HelpView and the Help heading, and only the view
            // model differs.
            SelectedMainView = MainViews.HelpView;
        }

        /// <summary>
        /// The command to select the "SelectHelpRequestPersonalView" view
        /// </summary>
        public ICommand SelectHelpRequestPersonalView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectHelpRequestPersonalViewExecute(param), param => CanSelectHelpRequestPersonalViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectHelpRequestPersonalView can be executed
        /// </summary>
        /// <returns>Returns true if SelectHelpRequestPersonalView can be executed</returns>
        private bool CanSelectHelpRequestPersonalViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectHelpRequestPersonalView
        /// </summary>
        private void SelectHelpRequestPersonalViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Help;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.HelpRequestPersonalView);
            // Reset to false on every entry, before the view model is shown.
            HelpRequestPersonalViewModel.NoVolunteersFound = false;
            SelectedViewModel = HelpRequestPersonalViewModel;
            SelectedMainView = MainViews.HelpView;
        }

        /// <summary>
        /// The command to select the "SelectHelpOfferPersonalView" view
        /// </summary>
        public ICommand SelectHelpOfferPersonalView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectHelpOfferPersonalViewExecute(param), param => CanSelectHelpOfferPersonalViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectSelectHelpOfferPersonalView can be executed
        /// </summary>
        /// <returns>Returns true if SelectHelpOfferPersonalView can be executed</returns>
        private bool CanSelectHelpOfferPersonalViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectHelpOfferPersonalView
        /// </summary>
        private void SelectHelpOfferPersonalViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Help;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.HelpOfferPersonalView);
            SelectedViewModel = HelpOfferPersonalViewModel;
            SelectedMainView = MainViews.HelpView;
        }

        /// <summary>
        /// The command to select the "SelectHelpVideosView" view
        /// </summary>
        public ICommand SelectHelpVideosView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectHelpVideosViewExecute(param), param => CanSelectHelpVideosViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectHelpVideosView can be executed
        /// </summary>
        /// <returns>Returns true if SelectHelpVideosView can be executed</returns>
        private bool CanSelectHelpVideosViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes going to selected view SelectHelpVideosView
        /// </summary>
        private void SelectHelpVideosViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Help;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.HelpVideosView);
            SelectedViewModel = HelpVideosViewModel;
            SelectedMainView = MainViews.HelpView;
        }

        /// <summary>
        /// The command to select the "SelectHelpTestimonialsView" view
        /// </summary>
        public ICommand SelectHelpTestimonialsView
        {
            get
            {
                return new RelayCommand<bool?>(param => SelectHelpTestimonialsViewExecute(param), param => CanSelectHelpTestimonialsViewExecute(param));
            }
        }

        /// <summary>
        /// Checks if SelectHelpTestimonialsView can be executed
        /// </summary>
        /// <returns>Returns true if SelectHelpTestimonialsView can be executed</returns>
        private bool CanSelectHelpTestimonialsViewExecute(bool? fromNavigationButtons = false)
        {
            //Returns false if SelectedViewModel is WelcomeViewModel.
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Executes going to selected view SelectHelpTestimonialsView
        /// </summary>
        private void SelectHelpTestimonialsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Help;
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.HelpTestimonialsView);
            // Loading starts on every entry, including revisits, before the view model is shown.
            HelpTestimonialsViewModel.StartLoading();
            SelectedViewModel = HelpTestimonialsViewModel;
            SelectedMainView = MainViews.HelpView;
        }
        #endregion
        #region Header_Navigation_Commands

        /// <summary>
        /// Command that navigates to the previous tip in the list, looping to the end if at the beginning
        /// </summary>
        public ICommand NavigatePreviousTip
        {
            get
            {
                return new RelayCommand(NavigatePreviousTipExecute);
            }
        }

        /// <summary>
        /// Executes going to the previous tip in the list, looping to the end if at the beginning
        /// </summary>
        private void NavigatePreviousTipExecute()
        {
            // Expects Tips to be non-empty and SelectedTip to be one of its elements. If
            // SelectedTip is not found, IndexOf gives -1, which is decremented to -2, and
            // ElementAt then throws ArgumentOutOfRangeException.
            int CurrentIndex = JWSchedulerDataObject.Tips.IndexOf(JWSchedulerDataObject.SelectedTip);
            if (CurrentIndex == 0)
            {
                // If currently at the first element, move to the last element
                CurrentIndex = JWSchedulerDataObject.Tips.Count - 1;
            }
            else
            {
                CurrentIndex--; // Move to the previous element
            }
            // Example with five tips: from index 0 the selection wraps to index 4, and from index
            // 3 it moves to index 2.
            JWSchedulerDataObject.SelectedTip = JWSchedulerDataObject.Tips.ElementAt(CurrentIndex);
        }

        /// <summary>
        /// Command that navigates to the next tip in the list, looping to the beginning if at the end
        /// </summary>
        public ICommand NavigateNextTip
        {
            get
            {
                return new RelayCommand(NavigateNextTipExecute);
            }
        }

        /// <summary>
        /// Executes going to the next tip in the list, looping to the beginning if at the end
        /// </summary>
        private void NavigateNextTipExecute()
        {
            // When SelectedTip is not in a non-empty list, -1 is incremented to 0 and the first
            // tip is selected. An empty list makes Count - 1 equal -1, so the index becomes 0 and
            // ElementAt(0) throws.
            int CurrentIndex = JWSchedulerDataObject.Tips.IndexOf(JWSchedulerDataObject.SelectedTip);
            if (CurrentIndex == JWSchedulerDataObject.Tips.Count - 1)
            {
                // If currently at the last element, move to the first element
                CurrentIndex = 0;
            }
            else
            {
                CurrentIndex++; // Move to the next element
            }
            // Example with five tips: from index 4 the selection wraps to index 0, and from index
            // 1 it moves to index 2.
            JWSchedulerDataObject.SelectedTip = JWSchedulerDataObject.Tips.ElementAt(CurrentIndex);
        }

        /// <summary>
        /// The command to navigate to the "CongregationInformation" view
        /// </summary>
        public ICommand NavigateCongregationView
        {
            get
            {
                return new RelayCommand(NavigateCongregationViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationInformation" view
        /// </summary>
        private void NavigateCongregationViewExecute()
        {
            // Header navigation always passes false, so each of these jumps is recorded in
            // navigation history.
            SelectCongregationInformationViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "CongregationSharingView" view
        /// </summary>
        public ICommand NavigateCongregationSharing
        {
            get
            {
                return new RelayCommand(NavigateCongregationSharingExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationSharingView" view
        /// </summary>
        private void NavigateCongregationSharingExecute()
        {
            SelectCongregationSharingViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "CongregationEvents" view
        /// </summary>
        public ICommand NavigateCongregationEvents
        {
            get
            {
                return new RelayCommand(NavigateCongregationEventsExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationEvents" view
        /// </summary>
        private void NavigateCongregationEventsExecute()
        {
            SelectCongregationEventsViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "CongregationFieldServiceReports" view
        /// </summary>
        public ICommand NavigateCongregationFieldServiceReportsView
        {
            get
            {
                return new RelayCommand<DateTime?>(param => NavigateCongregationFieldServiceReportsViewExecute(param));
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationFieldServiceReports" view
        /// </summary>
        private void NavigateCongregationFieldServiceReportsViewExecute(DateTime? date = default)
        {
            // Always resets the sub-view to Publishers, whichever sub-view was shown last.
            SelectedCongregationFieldServiceReportView = CongregationFieldServiceReportViews.Publishers;
            SelectCongregationFieldServiceReportViewExecute(false);
            // The default for DateTime? is null, so only a missing parameter skips selecting a
            // report.
            if (date != default)
            {
                // Matches on the date part only. If no report exists for that day, the selection
                // becomes null.
                CongregationFieldServiceReportViewModel.SelectedCongregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == date.Value.Date);
            }
        }

        /// <summary>
        /// The command to navigate to the "CongregationFieldServiceReports" view
        /// </summary>
        public ICommand NavigateCongregationFieldServiceReportsMissingView
        {
            get
            {
                return new RelayCommand<DateTime?>(param => NavigateCongregationFieldServiceReportsMissingViewExecute(param));
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationFieldServiceReports" view
        /// </summary>
        private void NavigateCongregationFieldServiceReportsMissingViewExecute(DateTime? date = default)
        {
            // Same steps as NavigateCongregationFieldServiceReportsViewExecute, followed by fixed
            // group and filter indexes.
            SelectedCongregationFieldServiceReportView = CongregationFieldServiceReportViews.Publishers;
            SelectCongregationFieldServiceReportViewExecute(false);
            if (date != default)
            {
                CongregationFieldServiceReportViewModel.SelectedCongregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == date.Value.Date);
            }

            // The group and filter indexes are applied last, after the view and the report have
            // been selected.
            CongregationFieldServiceReportPublishersViewModel.SelectedFieldServiceGroupIndex = 0;
            CongregationFieldServiceReportPublishersViewModel.SelectedFilterIndex = 1;
        }

        /// <summary>
        /// The command to navigate to the "CircuitsView" view
        /// </summary>
        public ICommand NavigateCircuitsView
        {
            get
            {
                return new RelayCommand(NavigateCircuitsViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "CircuitsView" view
        /// </summary>
        private void NavigateCircuitsViewExecute()
        {
            // Circuits and public speakers navigation both open the same combined view.
            SelectCircuitsCongregationsAndSpeakersViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "PublicSpeakersList" view
        /// </summary>
        public ICommand NavigatePublicSpeakersView
        {
            get
            {
                return new RelayCommand(NavigatePublicSpeakersViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "PublicSpeakersList" view
        /// </summary>
        private void NavigatePublicSpeakersViewExecute()
        {
            SelectCircuitsCongregationsAndSpeakersViewExecute(false);
        }

        /// <summary>
        /// The command to set the selected congregation and public speaker
        /// </summary>
        public ICommand SetSelectedCongregationAndPublicSpeaker
        {
            get
            {
                return new RelayCommand<DateTime?>(param => SetSelectedCongregationAndPublicSpeakerExecute(param));
            }
        }

        /// <summary>
        /// Executes setting the selected congregation and public speaker
        /// </summary>
        private void SetSelectedCongregationAndPublicSpeakerExecute(DateTime? date = default)
        {
            // The default for DateTime? is null, so a command fired without a parameter does
            // nothing. This method only changes selections and never switches the displayed view.
            if (date != default)
            {
                // Only the first LocalPublicTalk assignment whose date part matches is used, and
                // the time of day is ignored on both sides. With no match, the current
                // congregation and speaker selections are left as they were.
                Assignment existingPublicSpeakerAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Value.Date && x.Type == AssignmentTypes.LocalPublicTalk);
                if (existingPublicSpeakerAssignment != null)
                {
                    // Assigned even when no congregation matches. In that case it becomes null and
                    // the speaker lookup below falls through to the circuit-speaker list.
                    JWSchedulerDataObject.SelectedPublicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.FirstOrDefault(x => x.ID == existingPublicSpeakerAssignment.PublicSpeakerCongregationID);
                    // The speaker ID is looked up in a different list depending on the
                    // congregation. PersonsListHere is used for the user's own congregation and
                    // PublicSpeakersList for any other.
                    if (JWSchedulerDataObject.SelectedPublicSpeakerCongregation != null && JWSchedulerDataObject.SelectedPublicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                    {
                        // For Own Congregation Speakers
                        CircuitsCongregationsAndSpeakersViewModel.SelectedPublicSpeaker = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.ID == existingPublicSpeakerAssignment.SpeakerID);
                    }
                    else
                    {
                        // For Circuit Speakers
                        CircuitsCongregationsAndSpeakersViewModel.SelectedPublicSpeaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == existingPublicSpeakerAssignment.SpeakerID);
                    }
                }
            }
        }

        /// <summary>
        /// The command to navigate to the "PublicSpeakerSharingView" view
        /// </summary>
        public ICommand NavigatePublicSpeakerSharingView
        {
            get
            {
                return new RelayCommand(NavigatePublicSpeakerSharingViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "PublicSpeakerSharingView" view
        /// </summary>
        private void NavigatePublicSpeakerSharingViewExecute()
        {
            SelectPublicSpeakerSharingViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "FieldServiceGroupsView" view
        /// </summary>
        public ICommand NavigateFieldServiceGroupsView
        {
            get
            {
                return new RelayCommand<int?>(param => NavigateFieldServiceGroupsViewExecute(param));
            }
        }

        /// <summary>
        /// Executes navigating to the "FieldServiceGroupsView" view
        /// </summary>
        private void NavigateFieldServiceGroupsViewExecute(int? groupID = 0)
        {
            // Overwrites whichever groups-and-families sub-view was selected last.
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.FieldServiceGroups;
            SelectGroupsAndFamiliesViewExecute(false);
            JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.FindIndex(x => x.ID == groupID);
        }

        /// <summary>
        /// The command to navigate to the "FamiliesView" view
        /// </summary>
        public ICommand NavigateFamiliesView
        {
            get
            {
                return new RelayCommand<int?>(param => NavigateFamiliesViewExecute(param));
            }
        }

        /// <summary>
        /// Executes navigating to the "FamiliesView" view
        /// </summary>
        private void NavigateFamiliesViewExecute(int? personID = 0)
        {
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.Families;
            SelectGroupsAndFamiliesViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "OtherGroupsView" view
        /// </summary>
        public ICommand NavigateOtherGroupsView
        {
            get
            {
                return new RelayCommand(NavigateOtherGroupsViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "OtherGroupsView" view
        /// </summary>
        private void NavigateOtherGroupsViewExecute()
        {
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.OtherGroups;
            SelectGroupsAndFamiliesViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "CongregationResponsibilitiesView" view
        /// </summary>
        public ICommand NavigateCongregationResponsibilitiesView
        {
            get
            {
                return new RelayCommand(NavigateCongregationResponsibilitiesViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "CongregationResponsibilitiesView" view
        /// </summary>
        private void NavigateCongregationResponsibilitiesViewExecute()
        {
            SelectCongregationResponsibilitiesViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "LiteratureView" view
        /// </summary>
        public ICommand NavigateLiteratureView
        {
            get
            {
                return new RelayCommand(NavigateLiteratureViewExecute);
            }
        }

        /// <summary>
        /// Executes navigating to the "LiteratureView" view
        /// </summary>
        private void NavigateLiteratureViewExecute()
        {
            SelectLiteratureViewExecute(false);
        }

        /// <summary>
        /// The command to navigate to the "PersonsInformationView" view
        /// </summary>
        public ICommand NavigatePersonsInformationView
        {
            get
            {
                return new RelayCommand<int?>(param => NavigatePersonsInformationViewExecute(param));
            }
        }

        /// <summary>
        /// Executes navigating to the "PersonsInformationView" view
        /// </summary>
        private void NavigatePersonsInformationViewExecute(int? personID = 0)
        {
            // The information sub-view is selected first, then the persons view is opened with
            // history recorded.
            SelectPersonsInformationViewExecute();
            SelectPersonsViewExecute(false);
            // Only 0 skips the lookup, and a null parameter still runs it. If no person has the
            // ID, SelectedPerson becomes null.
            if (personID != 0)
            {
                PersonsViewModel.SelectedPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personID);
            }
        }

        /// <summary>
        /// The command to navigate to the "PersonsEmergencyView" view
        /// </summary>
        public ICommand NavigatePersonsEmergencyView
        {
            get
            {
                return new RelayCommand<int?>(param => NavigatePersonsEmergencyViewExecute(param));
            }
        }
        #endregion
    }
}
