/*
 * Navigation commands that switch the main window between the congregation, persons and schedule
 * screens and their nested tabs. Each public ICommand property builds a new RelayCommand on every
 * read, pairing an Execute method with a Can...Execute guard. Every guard shown applies the same
 * base rule: a current view model is set, it is neither the welcome nor the getting-started
 * screen, and HelperMethods accepts the congregation ID; a few guards add one more condition.
 * Top-level Execute methods set MainHeading from ProgramUI, usually record navigation history,
 * prepare the target view model's data, then assign SelectedViewModel and SelectedMainView. Tab
 * commands only swap the nested view model and store the chosen enum, which the top-level Execute
 * reads to reopen the same tab on the next visit.
 */
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using LiveCharts;
using Microsoft.Win32;
using MicroMvvm;
using Newtonsoft.Json;
using RandomNameGeneratorLibrary;
using Syncfusion.Licensing;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using JW_Scheduler.Models;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using ThinkGeo.Core;
using GongSolutions.Wpf.DragDrop.Effects;
using LiveCharts.Wpf.Charts.Base;
using Google.Apis.Auth;
using FontAwesome6;
using Google.Cloud.Firestore;
using System.Security.Principal;
using Microsoft.Identity.Client;
using static Google.Apis.Requests.BatchRequest;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {
        #region Execute Methods

        /// <summary>
        /// Opens the groups-and-families screen and reopens whichever tab
        /// SelectedGroupsAndFamiliesView last recorded. Any enum value other than
        /// FieldServiceGroups or OtherGroups falls through to the families tab. It has no command
        /// in this part of the class, so callers invoke it directly and pass the flag themselves.
        /// </summary>
        private void SelectGroupsAndFamiliesViewExecute(bool? fromNavigationButtons = false)
        {
            // The heading text comes from the ProgramUI object on the shared data object, so
            // JWSchedulerDataObject must be non-null here; this line has no null-conditional
            // guard.
            MainHeading = JWSchedulerDataObject.ProgramUI.GroupsAndFamilies;

            // Only an explicit true skips the history update: a null argument fails the != true
            // test just as false does. For example, a call with null records
            // CongregationGroupsAndFamilesView, while a call with true leaves the history as it
            // was.
            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationGroupsAndFamilesView);

            SelectedViewModel = GroupsAndFamiliesViewModel;
            SelectedMainView = MainViews.CongregationView;

            // The stored enum decides the tab, not the current value of
            // SelectedGroupsAndFamiliesViewModel, so the two must be kept in step by the tab
            // commands below.
            if (SelectedGroupsAndFamiliesView == GroupsAndFamiliesViews.FieldServiceGroups)
            {
                // Group indexes are recomputed only on this top-level path; the field-service tab
                // command further down switches tabs without calling this.
                GroupsAndFamiliesFieldServiceGroupsViewModel.SetFieldServiceGroupIndexes();
                SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesFieldServiceGroupsViewModel;
            }
            else if (SelectedGroupsAndFamiliesView == GroupsAndFamiliesViews.OtherGroups)
            {
                SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesOtherGroupsViewModel;
            }
            else
            {
                SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesFamiliesViewModel;
            }
        }

        #region SelectFieldServiceGroupsView

        /// <summary>
        /// Because the property is expression-bodied, every read returns a new RelayCommand
        /// instance wrapping the same pair of methods.
        /// </summary>
        public ICommand SelectFieldServiceGroupsView
            => new RelayCommand(SelectFieldServiceGroupsViewExecute, CanSelectFieldServiceGroupsViewExecute);
        /// <summary>
        /// Base guard shared by the commands in this part of the class. The ?. chain means a
        /// missing data object or congregation passes null into IsCongregationIDValid, and the
        /// result of that call decides enablement.
        /// </summary>
        private bool CanSelectFieldServiceGroupsViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Sets the nested view model and the enum together; the enum is what
        /// SelectGroupsAndFamiliesViewExecute reads to restore this tab when the screen is
        /// reopened.
        /// </summary>
        private void SelectFieldServiceGroupsViewExecute()
        {
            SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesFieldServiceGroupsViewModel;
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.FieldServiceGroups;
        }
        #endregion SelectFieldServiceGroupsView

        #region SelectOtherGroupsView
        public ICommand SelectOtherGroupsView
            => new RelayCommand(SelectOtherGroupsViewExecute, CanSelectOtherGroupsViewExecute);
        private bool CanSelectOtherGroupsViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Same pattern as the field-service tab: view model and enum are assigned together so a
        /// later top-level visit reopens the other-groups tab.
        /// </summary>
        private void SelectOtherGroupsViewExecute()
        {
            SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesOtherGroupsViewModel;
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.OtherGroups;
        }
        #endregion SelectOtherGroupsView

        #region SelectFamiliesView

        public ICommand SelectFamiliesView
            => new RelayCommand(SelectFamiliesViewExecute, CanSelectFamiliesViewExecute);
        private bool CanSelectFamiliesViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Selecting Families stores the enum value that the top-level method also treats as its
        /// fallback branch.
        /// </summary>
        private void SelectFamiliesViewExecute()
        {
            SelectedGroupsAndFamiliesViewModel = GroupsAndFamiliesFamiliesViewModel;
            SelectedGroupsAndFamiliesView = GroupsAndFamiliesViews.Families;
        }
        #endregion SelectFamiliesView

        #region SelectCircuitsCongregationsAndSpeakersView
        public ICommand SelectCircuitsCongregationsAndSpeakersView
            => new RelayCommand<bool?>(SelectCircuitsCongregationsAndSpeakersViewExecute, CanSelectCircuitsCongregationsAndSpeakersViewExecute);
        /// <summary>
        /// The bool? parameter is not used by the guard; it exists so the method matches the
        /// RelayCommand&lt;bool?&gt; signature.
        /// </summary>
        private bool CanSelectCircuitsCongregationsAndSpeakersViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;

        }
        /// <summary>
        /// Unlike the groups screen, this screen has no nested tabs, so only the heading, history
        /// and the two selection properties change.
        /// </summary>
        private void SelectCircuitsCongregationsAndSpeakersViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CircuitsCongregationsAndSpeakers;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationCircuitsCongregationsAndSpeakersView);

            SelectedViewModel = CircuitsCongregationsAndSpeakersViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectCircuitsCongregationsAndSpeakersView

        #region SelectPublicSpeakerSharingView
        public ICommand SelectPublicSpeakerSharingView
            => new RelayCommand<bool?>(SelectPublicSpeakerSharingViewExecute, CanSelectPublicSpeakerSharingViewExecute);
        /// <summary>
        /// Adds a second condition to the base rule. ExportedForCO is compared with == false
        /// through ?., so a null congregation gives null == false, which is false. The command is
        /// therefore enabled only when the flag is explicitly false and the ID check also passes.
        /// </summary>
        private bool CanSelectPublicSpeakerSharingViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && JWSchedulerDataObject?.Congregation?.ExportedForCO == false;

            return false;

        }
        /// <summary>
        /// Opens the speaker-sharing screen with the same heading, history and selection steps as
        /// the circuits screen.
        /// </summary>
        private void SelectPublicSpeakerSharingViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.PublicSpeakerSharing;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationPublicSpeakerSharingView);

            SelectedViewModel = PublicSpeakerSharingViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectPublicSpeakerSharingView

        #region SelectCongregationMeetingAttendanceView
        public ICommand SelectCongregationMeetingAttendanceView
            => new RelayCommand<bool?>(SelectCongregationMeetingAttendanceViewExecute, CanSelectCongregationMeetingAttendanceViewExecute);
        private bool CanSelectCongregationMeetingAttendanceViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Opens the meeting-attendance screen; no data preparation is called on
        /// MeetingAttendanceViewModel before it is shown.
        /// </summary>
        private void SelectCongregationMeetingAttendanceViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.MeetingAttendance;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationMeetingAttendanceView);

            SelectedViewModel = MeetingAttendanceViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectCongregationMeetingAttendanceView

        #region SelectLiteratureView
        public ICommand SelectLiteratureView
            => new RelayCommand<bool?>(SelectLiteratureViewExecute, CanSelectLiteratureViewExecute);
        private bool CanSelectLiteratureViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return
                    HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Opens the literature screen and reopens the tab recorded in SelectedLiteratureView.
        /// </summary>
        private void SelectLiteratureViewExecute(bool? fromNavigationButtons = false)
        {
            // The filtered request list is rebuilt before the heading or tab is set, and it is
            // rebuilt whichever tab ends up selected.
            LiteratureViewModel.SetLiteratureRequestsFiltered();

            MainHeading = JWSchedulerDataObject.ProgramUI.Literature;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationLiteratureView);

            // Only LiteratureRequests picks the requests tab; any other enum value shows the items
            // tab.
            if (SelectedLiteratureView == LiteratureViews.LiteratureRequests)
            {
                SelectedLiteratureViewModel = LiteratureRequestsViewModel;
            }
            else
            {
                SelectedLiteratureViewModel = LiteratureItemsViewModel;
            }

            // The nested literature view model is chosen before the outer LiteratureViewModel
            // becomes the selected view, so the tab is already in place when the screen is shown.
            SelectedViewModel = LiteratureViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectLiteratureView

        #region SelectLiteratureRequestsView
        public ICommand SelectLiteratureRequestsView
            => new RelayCommand(SelectLiteratureRequestsViewExecute, CanSelectLiteratureRequestsViewExecute);
        private bool CanSelectLiteratureRequestsViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Records the requests tab so the next call to SelectLiteratureViewExecute reopens it.
        /// </summary>
        private void SelectLiteratureRequestsViewExecute()
        {
            SelectedLiteratureViewModel = LiteratureRequestsViewModel;
            SelectedLiteratureView = LiteratureViews.LiteratureRequests;
        }
        #endregion SelectLiteratureRequestsView

        #region SelectLiteratureItemsView
        public ICommand SelectLiteratureItemsView
            => new RelayCommand(SelectLiteratureItemsViewExecute, CanSelectLiteratureItemsViewExecute);
        private bool CanSelectLiteratureItemsViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Records the items tab, which is also the fallback branch in SelectLiteratureViewExecute.
        /// </summary>
        private void SelectLiteratureItemsViewExecute()
        {
            SelectedLiteratureViewModel = LiteratureItemsViewModel;
            SelectedLiteratureView = LiteratureViews.LiteratureItems;
        }
        #endregion SelectLiteratureItemsView

        #region SelectCongregationResponsibilitiesView
        public ICommand SelectCongregationResponsibilitiesView
            => new RelayCommand<bool?>(SelectCongregationResponsibilitiesViewExecute, CanSelectCongregationResponsibilitiesViewExecute);
        private bool CanSelectCongregationResponsibilitiesViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// The history entry uses AllViews.CongregationResonsibilitiesView, spelled as the enum
        /// member is declared.
        /// </summary>
        private void SelectCongregationResponsibilitiesViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.CongregationResponsibilities;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.CongregationResonsibilitiesView);

            SelectedViewModel = CongregationResponsibilitiesViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectCongregationResponsibilitiesView

        #region SelectImportExportView

        public ICommand SelectImportExportView
            => new RelayCommand<bool?>(SelectImportExportViewExecute, CanSelectImportExportViewExecute);
        /// <summary>
        /// Adds a second condition to the base rule: sample congregations are excluded. Sample is
        /// read without ?., and because of &amp;&amp; it is evaluated only after
        /// IsCongregationIDValid has returned true.
        /// </summary>
        private bool CanSelectImportExportViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && !JWSchedulerDataObject.Congregation.Sample;

            return false;
        }
        /// <summary>
        /// The argument is ignored here: this method sets the heading and view but never calls
        /// UpdateNavigationHistory, whatever value is passed.
        /// </summary>
        private void SelectImportExportViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.ImportOrExport;

            SelectedViewModel = ImportExportViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectImportExportView

        #region SelectBackupRestoreView

        public ICommand SelectBackupRestoreView
            => new RelayCommand<bool?>(SelectBackupRestoreViewExecute, CanSelectBackupRestoreViewExecute);
        /// <summary>
        /// Same two conditions as the import/export guard: a valid congregation ID and a
        /// congregation whose Sample flag is false.
        /// </summary>
        private bool CanSelectBackupRestoreViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && !JWSchedulerDataObject.Congregation.Sample;

            return false;
        }
        /// <summary>
        /// Like import/export, this screen is shown without adding an entry to the navigation
        /// history.
        /// </summary>
        private void SelectBackupRestoreViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.BackupAndRestore;

            SelectedViewModel = BackupRestoreViewModel;
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion SelectBackupRestoreView

        #region SelectPersonsView

        public ICommand SelectPersonsView
            => new RelayCommand<bool?>(SelectPersonsViewExecute, CanSelectPersonsViewExecute);
        private bool CanSelectPersonsViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Opens the persons screen: sets the heading, records history unless called with true,
        /// restores the tab from SelectedPersonsView, clears the selection on other persons,
        /// refreshes person data, and then shows the screen.
        /// </summary>
        private void SelectPersonsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Persons;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.PersonsView);

            // Five enum values map to five tab view models; a value matching none of them leaves
            // SelectedPersonsViewModel unchanged.
            if (SelectedPersonsView == PersonsViews.Information)
                SelectedPersonsViewModel = PersonsInformationViewModel;
            else if (SelectedPersonsView == PersonsViews.Emergency)
                SelectedPersonsViewModel = PersonsEmergencyViewModel;
            else if (SelectedPersonsView == PersonsViews.Spiritual)
                SelectedPersonsViewModel = PersonsSpiritualViewModel;
            else if (SelectedPersonsView == PersonsViews.Assign)
                SelectedPersonsViewModel = PersonsAssignViewModel;
            else if (SelectedPersonsView == PersonsViews.PublisherRecord)
                SelectedPersonsViewModel = PersonsPublisherRecordViewModel;

            // Un-Select any persons
            foreach (var Person in JWSchedulerDataObject.PersonsList.ToList())
            {
                // The loop walks a ToList copy of PersonsList, so changing IsSelected cannot
                // disturb the enumeration. When a person is selected, every other person is
                // cleared; for example, with IDs 1, 2 and 3 and person 2 selected, 1 and 3 are
                // cleared and 2 keeps its flag. When no person is selected, nothing is changed.
                if (PersonsViewModel.SelectedPerson != null)
                {
                    if (PersonsViewModel.SelectedPerson.ID != Person.ID)
                        Person.IsSelected = false;
                }
            } // End of foreach loop

            // Person data is refreshed after the selection flags are cleared and before the view
            // is shown, so the refreshed view reflects the cleared flags.
            PersonsViewModel.RefreshPersonData();
            SelectedViewModel = PersonsViewModel;
            // Persons uses its own main view value rather than CongregationView.
            SelectedMainView = MainViews.PersonsView;
        }
        #endregion SelectPersonsView

        #region SelectPersonsInformationView

        public ICommand SelectPersonsInformationView
            => new RelayCommand(SelectPersonsInformationViewExecute, CanSelectPersonsInformationViewExecute);
        private bool CanSelectPersonsInformationViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Stores the information tab so SelectPersonsViewExecute reopens it on the next visit.
        /// </summary>
        private void SelectPersonsInformationViewExecute()
        {
            SelectedPersonsViewModel = PersonsInformationViewModel;
            SelectedPersonsView = PersonsViews.Information;
        }
        #endregion SelectPersonsInformationView

        #region SelectPersonsEmergencyView
        public ICommand SelectPersonsEmergencyView
            => new RelayCommand(SelectPersonsEmergencyViewExecute, CanSelectPersonsEmergencyViewExecute);
        private bool CanSelectPersonsEmergencyViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Stores the emergency tab for the same restore step in SelectPersonsViewExecute.
        /// </summary>
        private void SelectPersonsEmergencyViewExecute()
        {
            SelectedPersonsViewModel = PersonsEmergencyViewModel;
            SelectedPersonsView = PersonsViews.Emergency;
        }
        #endregion SelectPersonsEmergencyView

        #region SelectPersonsSpiritualView

        public ICommand SelectPersonsSpiritualView
            => new RelayCommand(SelectPersonsSpiritualViewExecute, CanSelectPersonsSpiritualViewExecute);
        private bool CanSelectPersonsSpiritualViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Stores the spiritual tab; the enum and the view model must match, because the top-level
        /// method maps from the enum.
        /// </summary>
        private void SelectPersonsSpiritualViewExecute()
        {
            SelectedPersonsViewModel = PersonsSpiritualViewModel;
            SelectedPersonsView = PersonsViews.Spiritual;
        }
        #endregion SelectPersonsSpiritualView

        #region SelectPersonsAssignView

        public ICommand SelectPersonsAssignView
            => new RelayCommand(SelectPersonsAssignViewExecute, CanSelectPersonsAssignViewExecute);
        private bool CanSelectPersonsAssignViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Stores the assign tab for the same restore step.
        /// </summary>
        private void SelectPersonsAssignViewExecute()
        {
            SelectedPersonsViewModel = PersonsAssignViewModel;
            SelectedPersonsView = PersonsViews.Assign;
        }

        #endregion SelectPersonsAssignView

        #region SelectPersonsPublisherRecordView
        public ICommand SelectPersonsPublisherRecordView
            => new RelayCommand(SelectPersonsPublisherRecordViewExecute, CanSelectPersonsPublisherRecordViewExecute);
        private bool CanSelectPersonsPublisherRecordViewExecute()
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Stores the publisher-record tab, the last of the five cases mapped in
        /// SelectPersonsViewExecute.
        /// </summary>
        private void SelectPersonsPublisherRecordViewExecute()
        {
            SelectedPersonsViewModel = PersonsPublisherRecordViewModel;
            SelectedPersonsView = PersonsViews.PublisherRecord;
        }
        #endregion SelectPersonsPublisherRecordView

        #region SelectScheduleView

        public ICommand SelectScheduleView
            => new RelayCommand<bool?>(SelectScheduleViewExecute, CanSelectScheduleViewExecute);
        private bool CanSelectScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// The schedule is built through SetSchedule before ScheduleViewModel becomes the selected
        /// view, so the screen opens with current data.
        /// </summary>
        private void SelectScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.Schedule;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.ScheduleView);

            ScheduleViewModel.SetSchedule();
            SelectedViewModel = ScheduleViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion SelectScheduleView

        #region SelectCLMView

        public ICommand SelectCLMView
            => new RelayCommand<bool?>(SelectCLMViewExecute, CanSelectCLMViewExecute);
        private bool CanSelectCLMViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Opens the midweek meeting schedule, first resetting the language-group selection to the
        /// first entry.
        /// </summary>
        private void SelectCLMViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.LifeAndMinistryMeeting;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.ScheduleCLMView);

            // Both branches aim at the first language group. When the index is not 0 it is set to
            // 0. When it is already 0, the group object is assigned directly from
            // LanguageGroupsMidweekMeeting, and ElementAtOrDefault yields null if that list is
            // empty.
            if (CLMViewModel.SelectedLanguageGroupIndex != 0)
                CLMViewModel.SelectedLanguageGroupIndex = 0;
            else
                CLMViewModel.SelectedLanguageGroup = JWSchedulerDataObject.LanguageGroupsMidweekMeeting.ElementAtOrDefault(0);

            // The schedule collection is refreshed only after the language group has been reset,
            // so the refresh runs against that group.
            CLMViewModel.RefreshCLMSchedulesCollection(DateTime.MinValue);
            SelectedViewModel = CLMViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion SelectCLMView

        #region SelectLocalNeedsView

        public ICommand SelectLocalNeedsView
            => new RelayCommand<bool?>(SelectLocalNeedsViewExecute, CanSelectLocalNeedsViewExecute);
        private bool CanSelectLocalNeedsViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// The local-needs list is rebuilt before the view model is shown.
        /// </summary>
        private void SelectLocalNeedsViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.LocalNeeds;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.ScheduleLocalNeedsView);

            LocalNeedsViewModel.SetDisplayLocalNeedList();
            SelectedViewModel = LocalNeedsViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion SelectLocalNeedsView

        #region SelectPublicTalkIncomingScheduleView
        public ICommand SelectPublicTalkIncomingScheduleView
            => new RelayCommand<bool?>(SelectPublicTalkIncomingScheduleViewExecute, CanSelectPublicTalkIncomingScheduleViewExecute);
        private bool CanSelectPublicTalkIncomingScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Opens the local public-talk schedule. The language-group index is reset to 0 only when
        /// it differs; unlike the midweek path there is no else branch assigning the group object
        /// directly.
        /// </summary>
        private void SelectPublicTalkIncomingScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.PublicTalksLocal;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.SchedulePublicTalksLocalView);

            if (PublicTalksLocalViewModel.SelectedLanguageGroupIndex != 0)
                PublicTalksLocalViewModel.SelectedLanguageGroupIndex = 0;

            // The incoming schedule is built after the index reset, so it uses the first language
            // group.
            PublicTalksLocalViewModel.SetPublicTalkIncomingSchedule(true);
            SelectedViewModel = PublicTalksLocalViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion SelectPublicTalkIncomingScheduleView

        #region SelectPublicTalkOutgoingScheduleView
        public ICommand SelectPublicTalkOutgoingScheduleView
            => new RelayCommand<bool?>(SelectPublicTalkOutgoingScheduleViewExecute, CanSelectPublicTalkOutgoingScheduleViewExecute);
        private bool CanSelectPublicTalkOutgoingScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        /// <summary>
        /// Builds the away-talk schedule before showing it; this screen has no language-group
        /// reset.
        /// </summary>
        private void SelectPublicTalkOutgoingScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            MainHeading = JWSchedulerDataObject.ProgramUI.PublicTalksAway;

            if (fromNavigationButtons != true)
                UpdateNavigationHistory(AllViews.SchedulePublicTalksAwayView);

            PublicTalksAwayViewModel.SetPublicTalkAwaySchedule();
            SelectedViewModel = PublicTalksAwayViewModel;
            SelectedMainView = MainViews.ScheduleView;
        }
        #endregion SelectPublicTalkOutgoingScheduleView

        #region SelectPublicTalkCombinedScheduleView
        public ICommand SelectPublicTalkCombinedScheduleView
            => new RelayCommand<bool?>(SelectPublicTalkCombinedScheduleViewExecute, CanSelectPublicTalkCombinedScheduleViewExecute);
        /// <summary>
        /// Applies the same base rule as the other guards: a non-null view model outside the
        /// welcome and getting-started screens, plus a valid congregation ID.
        /// </summary>
        private bool CanSelectPublicTalkCombinedScheduleViewExecute(bool? fromNavigationButtons = false)
        {
            if (SelectedViewModel != null && SelectedViewModel != WelcomeViewModel && SelectedViewModel != GettingStartedViewModel)
                return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID);

            return false;
        }
        #endregion SelectPublicTalkCombinedScheduleView

        #endregion
    }
}
