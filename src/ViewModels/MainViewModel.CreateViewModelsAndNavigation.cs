/*
 * Creates the main view model's child view models, most of them over the one shared
 * JWSchedulerDataObject, and subscribes to PropertyChanged on a few of them. It turns navigation
 * requests and property notifications into calls on the matching Select...Execute commands.
 * Navigation passes true to those commands, while the sharing, update and import reactions pass
 * false. Public-talk notifications are forwarded to the speaker-sharing view model using IDs and
 * numbers read from the current selections. The file also keeps a short navigation history and
 * rebuilds the quick-step week list for a chosen month. Its one-line helpers hand folder clearing,
 * connecting, syncing, maintenance, update checks and backups to services and child view models.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.AppViewModels;
using JW_Scheduler.ViewModels.CongregationSharingViewModels;
using JW_Scheduler.ViewModels.HelpViewModels;
using JW_Scheduler.ViewModels.MeViewModels;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using JW_Scheduler.ViewModels.TerritoriesViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.UI_Objects;
using System.Net.Http;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {

        #region Create ViewModels
        /// <summary>
        /// Creates all child view models in one pass and stores each in its property. Nearly every
        /// constructor receives this.JWSchedulerDataObject, so that object has to be assigned
        /// before this runs; otherwise each of them receives null. The event handlers and the
        /// connect and sync helpers below use the properties filled here, so this has to run before
        /// them. Each call builds new instances and attaches new subscriptions to those instances.
        /// </summary>
        private void CreateViewModels()
        {
            // Built with no data object, like the two field-service-report sub view models and the
            // combined public-talks view model further down.
            WelcomeViewModel = new WelcomeViewModel();

            // The congregation area's view models, its sharing pages included, each receive the
            // same data object reference rather than their own.
            CongregationViewModel = new CongregationViewModel(this.JWSchedulerDataObject);

            CongregationOverviewViewModel = new CongregationOverviewViewModel(this.JWSchedulerDataObject);

            CongregationCalendarViewModel = new CongregationCalendarViewModel(this.JWSchedulerDataObject);

            CongregationInformationViewModel = new CongregationInformationViewModel(this.JWSchedulerDataObject);

            // The sharing container and its overview, shared-persons, logs and problems pages are
            // separate instances over the same data object.
            CongregationSharingViewModel = new CongregationSharingViewModel(this.JWSchedulerDataObject);

            CongregationSharingOverviewViewModel = new CongregationSharingOverviewViewModel(this.JWSchedulerDataObject);

            CongregationSharingSharedPersonsViewModel = new CongregationSharingSharedPersonsViewModel(this.JWSchedulerDataObject);

            CongregationSharingSharingLogsViewModel = new CongregationSharingSharingLogsViewModel(this.JWSchedulerDataObject);

            CongregationSharingSharingProblemsViewModel = new CongregationSharingSharingProblemsViewModel(this.JWSchedulerDataObject);

            InformationBoardViewModel = new InformationBoardViewModel(this.JWSchedulerDataObject);

            CongregationEventsViewModel = new CongregationEventsViewModel(this.JWSchedulerDataObject);

            // This instance is passed on to two later constructors, so it must be created before
            // the publishers page and the import/export view model.
            CongregationFieldServiceReportViewModel = new CongregationFieldServiceReportViewModel(this.JWSchedulerDataObject);

            // Constructed with no arguments, like the JW.org page on the next line, unlike the
            // publishers page that follows.
            CongregationFieldServiceReportCongregationViewModel = new CongregationFieldServiceReportCongregationViewModel();

            CongregationFieldServiceReportJWorgViewModel = new CongregationFieldServiceReportJWorgViewModel();

            // Takes the parent field-service-report view model as a second argument. That instance
            // is assigned a few lines above; moving this line earlier would pass null.
            CongregationFieldServiceReportPublishersViewModel = new CongregationFieldServiceReportPublishersViewModel(this.JWSchedulerDataObject, CongregationFieldServiceReportViewModel);

            // The three groups-and-families pages are separate view models with no reference to
            // one another here.
            GroupsAndFamiliesFieldServiceGroupsViewModel = new GroupsAndFamiliesFieldServiceGroupsViewModel(this.JWSchedulerDataObject);

            GroupsAndFamiliesOtherGroupsViewModel = new GroupsAndFamiliesOtherGroupsViewModel(this.JWSchedulerDataObject);

            GroupsAndFamiliesFamiliesViewModel = new GroupsAndFamiliesFamiliesViewModel(this.JWSchedulerDataObject);

            // The circuits and speakers page and the circuits and locations page are built
            // independently, each over the data object.
            CircuitsCongregationsAndSpeakersViewModel = new CircuitsCongregationsAndSpeakersViewModel(this.JWSchedulerDataObject);

            CircuitsAndLocationsViewModel = new CircuitsAndLocationsViewModel(this.JWSchedulerDataObject);

            // Built before the public-talks view models, whose forwarding handlers below call its
            // ProcessOutgoingNewRequest, ProcessOutgoingOpenRequest and ProcessOpenIncomingRequest
            // methods.
            PublicSpeakerSharingViewModel = new PublicSpeakerSharingViewModel(this.JWSchedulerDataObject);

            PublicSpeakerSharingCongregationsViewModel = new PublicSpeakerSharingCongregationsViewModel(this.JWSchedulerDataObject);

            MeetingAttendanceViewModel = new MeetingAttendanceViewModel(this.JWSchedulerDataObject);

            // The territories container is the instance whose RefreshTerritories and
            // RefreshTerritoryAddresses methods ImportExportChanged calls. It must therefore be
            // built before any import/export notification can arrive.
            TerritoriesViewModel = new TerritoriesViewModel(this.JWSchedulerDataObject);

            TerritoriesListViewModel = new TerritoriesListViewModel(this.JWSchedulerDataObject);

            TerritoriesListAndMapViewModel = new TerritoriesListAndMapViewModel(this.JWSchedulerDataObject);

            TerritoriesMasterMapViewModel = new TerritoriesMasterMapViewModel(this.JWSchedulerDataObject);

            TerritoriesCampaignsViewModel = new TerritoriesCampaignsViewModel(this.JWSchedulerDataObject);

            TerritoriesSettingsViewModel = new TerritoriesSettingsViewModel(this.JWSchedulerDataObject);

            LiteratureViewModel = new LiteratureViewModel(this.JWSchedulerDataObject);

            CongregationResponsibilitiesViewModel = new CongregationResponsibilitiesViewModel(this.JWSchedulerDataObject);

            // Receives the same field-service-report view model instance as the publishers page,
            // so both hold one reference to it.
            ImportExportViewModel = new ImportExportViewModel(this.JWSchedulerDataObject, CongregationFieldServiceReportViewModel);
            // Attached right after construction, so notifications raised from then on reach the
            // main view model. A PropertyChanged subscriber receives every property notification
            // from this instance and has to filter by property name, as ImportExportChanged does.
            ImportExportViewModel.PropertyChanged += _importExportChangedEventHandler;

            BackupRestoreViewModel = new BackupRestoreViewModel(this.JWSchedulerDataObject);

            // Persons and the schedule container are plain data-object view models with no
            // subscriptions attached here.
            PersonsViewModel = new PersonsViewModel(this.JWSchedulerDataObject);

            ScheduleViewModel = new ScheduleViewModel(this.JWSchedulerDataObject);

            CLMViewModel = new CLMViewModel(this.JWSchedulerDataObject);

            LocalNeedsViewModel = new LocalNeedsViewModel(this.JWSchedulerDataObject);

            // The speaker-sharing view model already exists at this point, which the forwarding
            // code in PublicTalksLocalOpenPublicSpeakerSharingRequestEvent relies on when it calls
            // into it.
            PublicTalksLocalViewModel = new PublicTalksLocalViewModel(this.JWSchedulerDataObject);
            // The local public-talks page asks for speaker-sharing work by raising property
            // notifications such as ProcessOutgoingNewRequest and ProcessOutgoingOpenRequest. It
            // holds no direct reference to the sharing view model, so this subscription is the
            // only link shown between them.
            PublicTalksLocalViewModel.PropertyChanged += _publicTalksLocalOpenPublicSpeakerSharingRequestEventHandler;

            // The away page works the same way;
            // PublicTalksAwayOpenPublicSpeakerSharingRequestEvent reacts to its
            // ProcessIncomingOpenRequest notification.
            PublicTalksAwayViewModel = new PublicTalksAwayViewModel(this.JWSchedulerDataObject);
            PublicTalksAwayViewModel.PropertyChanged += _publicTalksLocalAwayPublicSpeakerSharingRequestEventHandler;

            // The combined public-talks view model is built with no data object.
            PublicTalksCombinedViewModel = new PublicTalksCombinedViewModel();

            // Duties, cleaning, maintenance, garden care, field service, public witnessing and CO
            // visit schedules each get their own view model over the shared data object.
            DutiesScheduleViewModel = new DutiesScheduleViewModel(this.JWSchedulerDataObject);

            CleaningScheduleViewModel = new CleaningScheduleViewModel(this.JWSchedulerDataObject);

            MaintenanceViewModel = new MaintenanceViewModel(this.JWSchedulerDataObject);

            GardenCareViewModel = new GardenCareViewModel(this.JWSchedulerDataObject);

            FieldServiceScheduleViewModel = new FieldServiceScheduleViewModel(this.JWSchedulerDataObject);

            PublicWitnessingViewModel = new PublicWitnessingViewModel(this.JWSchedulerDataObject);

            COVisitScheduleViewModel = new COVisitScheduleViewModel(this.JWSchedulerDataObject);

            // PrintingViewModel and SaveAndPrintViewModel are two distinct instances. Navigation
            // to PrintingView goes to the save-and-print command, not to one named for this view
            // model.
            PrintingViewModel = new PrintingViewModel(this.JWSchedulerDataObject);

            SaveAndPrintViewModel = new SaveAndPrintViewModel(this.JWSchedulerDataObject);
            // EmailChanged reads CreateNewEmail from this property rather than from the event
            // sender, so it depends on this field still pointing at the instance that raised the
            // notification.
            SaveAndPrintViewModel.PropertyChanged += _newEmailChangedEventHandler;

            EmailViewModel = new EmailViewModel(this.JWSchedulerDataObject);

            // The app container and its send, receive, persons, devices, settings and logs pages
            // are built next. ConnectApp later calls ProcessConnect on this container.
            AppViewModel = new AppViewModel(this.JWSchedulerDataObject);

            AppSendDataViewModel = new AppSendDataViewModel(this.JWSchedulerDataObject);

            AppReceiveDataViewModel = new AppReceiveDataViewModel(this.JWSchedulerDataObject);

            AppPersonsViewModel = new AppPersonsViewModel(this.JWSchedulerDataObject);

            AppDevicesViewModel = new AppDevicesViewModel(this.JWSchedulerDataObject);

            AppSettingsViewModel = new AppSettingsViewModel(this.JWSchedulerDataObject);

            AppLogsViewModel = new AppLogsViewModel(this.JWSchedulerDataObject);

            // The help container and its request, offer, videos and testimonials pages are built
            // over the data object.
            HelpViewModel = new HelpViewModel(this.JWSchedulerDataObject);

            HelpRequestPersonalViewModel = new HelpRequestPersonalViewModel(this.JWSchedulerDataObject);

            HelpOfferPersonalViewModel = new HelpOfferPersonalViewModel(this.JWSchedulerDataObject);

            HelpVideosViewModel = new HelpVideosViewModel(this.JWSchedulerDataObject);

            HelpTestimonialsViewModel = new HelpTestimonialsViewModel(this.JWSchedulerDataObject);

            // The Me area, its tasks pages, registration, settings and updates are the last group
            // built.
            MeViewModel = new MeViewModel(this.JWSchedulerDataObject);

            TasksViewModel = new TasksViewModel(this.JWSchedulerDataObject);

            TasksUserViewModel = new TasksUserViewModel(this.JWSchedulerDataObject);

            TasksAutomaticViewModel = new TasksAutomaticViewModel(this.JWSchedulerDataObject);

            RegistrationViewModel = new RegistrationViewModel(this.JWSchedulerDataObject);

            SettingsViewModel = new SettingsViewModel(this.JWSchedulerDataObject);

            UpdatesViewModel = new UpdatesViewModel(this.JWSchedulerDataObject);
        }
        #endregion

        #region navigation
        /// <summary>
        /// Maps a view value to the command that selects it and passes true to every one of these
        /// commands. The checks run in order and the first equal value wins. A value with no branch
        /// falls through every else, so nothing is selected and no error is raised. A new view
        /// needs its own branch here before it can be reached through this method.
        /// </summary>
        private void SetNavigationViewModel(AllViews view)
        {
            // Each branch compares the enum value once. The order only decides which branch is
            // tested first, because no value can equal two different members.
            if (view == AllViews.CongregationView)
            {
                SelectCongregationViewExecute(new bool?(true));
            }
            else
            {
                if (view == AllViews.CongregationCongregationInformationView)
                {
                    // The congregation information page has its own command, separate from the
                    // congregation container above it.
                    SelectCongregationInformationViewExecute(new bool?(true));
                }
                else
                {
                    if (view == AllViews.CongregationSharingView)
                    {
                        // The same sharing command is also called with false by
                        // SharingStatusChanged when the sharing connection drops out of its
                        // working states.
                        SelectCongregationSharingViewExecute(new bool?(true));
                    }
                    else
                    {
                        if (view == AllViews.CongregationInformationBoardView)
                        {
                            SelectInformationBoardViewExecute(new bool?(true));
                        }
                        else
                        {
                            if (view == AllViews.CongregationEventsView)
                            {
                                SelectCongregationEventsViewExecute(new bool?(true));
                            }
                            else
                            {
                                if (view == AllViews.CongregationFieldServiceReportView)
                                {
                                    // The field-service-report command is the one reached from
                                    // this view value. Its sub-pages have no branches of their own
                                    // here.
                                    SelectCongregationFieldServiceReportViewExecute(new bool?(true));
                                }
                                else
                                {
                                    if (view == AllViews.CongregationGroupsAndFamilesView)
                                    {
                                        // The enum member is spelled
                                        // CongregationGroupsAndFamilesView, and any new code has
                                        // to match that spelling.
                                        SelectGroupsAndFamiliesViewExecute(new bool?(true));
                                    }
                                    else
                                    {
                                        if (view == AllViews.CongregationCircuitsCongregationsAndSpeakersView)
                                        {
                                            SelectCircuitsCongregationsAndSpeakersViewExecute(new bool?(true));
                                        }
                                        else
                                        {
                                            if (view == AllViews.CongregationPublicSpeakerSharingView)
                                            {
                                                SelectPublicSpeakerSharingViewExecute(new bool?(true));
                                            }
                                            else
                                            {
                                                if (view == AllViews.CongregationMeetingAttendanceView)
                                                {
                                                    SelectCongregationMeetingAttendanceViewExecute(new bool?(true));
                                                }
                                                else
                                                {
                                                    if (view == AllViews.CongregationLiteratureView)
                                                    {
                                                        SelectLiteratureViewExecute(new bool?(true));
                                                    }
                                                    else
                                                    {
                                                        if (view == AllViews.CongregationResonsibilitiesView)
                                                        {
                                                            // The enum member is spelled
                                                            // CongregationResonsibilitiesView, and it leads to
                                                            // the responsibilities command.
                                                            SelectCongregationResponsibilitiesViewExecute(new bool?(true));
                                                        }
                                                        else
                                                        {
                                                            if (view == AllViews.ImportExportView)
                                                            {
                                                                // ImportExportChanged selects the congregation
                                                                // information view with false after an import
                                                                // creates a congregation, whereas this branch serves
                                                                // plain navigation.
                                                                SelectImportExportViewExecute(new bool?(true));
                                                            }
                                                            else
                                                            {
                                                                if (view == AllViews.BackupRestoreView)
                                                                {
                                                                    SelectBackupRestoreViewExecute(new bool?(true));
                                                                }
                                                                else
                                                                {
                                                                    if (view == AllViews.PersonsView)
                                                                    {
                                                                        SelectPersonsViewExecute(new bool?(true));
                                                                    }
                                                                    else
                                                                    {
                                                                        if (view == AllViews.ScheduleView)
                                                                        {
                                                                            // The schedule container view comes before its
                                                                            // sub-views CLM, local needs, public talks and the
                                                                            // other duty schedules that follow.
                                                                            SelectScheduleViewExecute(new bool?(true));
                                                                        }
                                                                        else
                                                                        {
                                                                            if (view == AllViews.ScheduleCLMView)
                                                                            {
                                                                                SelectCLMViewExecute(new bool?(true));
                                                                            }
                                                                            else
                                                                            {
                                                                                if (view == AllViews.ScheduleLocalNeedsView)
                                                                                {
                                                                                    SelectLocalNeedsViewExecute(new bool?(true));
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (view == AllViews.SchedulePublicTalksLocalView)
                                                                                    {
                                                                                        // The local public-talks view is selected through
                                                                                        // the command named for the incoming schedule.
                                                                                        SelectPublicTalkIncomingScheduleViewExecute(new bool?(true));
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (view == AllViews.SchedulePublicTalksAwayView)
                                                                                        {
                                                                                            // The away view uses the outgoing schedule command,
                                                                                            // the counterpart of the branch above.
                                                                                            SelectPublicTalkOutgoingScheduleViewExecute(new bool?(true));
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (view == AllViews.SchedulePublicTalksCombinedView)
                                                                                            {
                                                                                                // The combined view has its own command, separate
                                                                                                // from the local and away ones.
                                                                                                SelectPublicTalkCombinedScheduleViewExecute(new bool?(true));
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (view == AllViews.ScheduleFieldServiceView)
                                                                                                {
                                                                                                    SelectFieldServiceScheduleViewExecute(new bool?(true));
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (view == AllViews.SchedulePublicWitnessingView)
                                                                                                    {
                                                                                                        SelectPublicWitnessingViewExecute(new bool?(true));
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (view == AllViews.ScheduleDutiesView)
                                                                                                        {
                                                                                                            SelectDutiesScheduleViewExecute(new bool?(true));
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (view == AllViews.ScheduleCleaningView)
                                                                                                            {
                                                                                                                SelectCleaningScheduleViewExecute(new bool?(true));
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (view == AllViews.ScheduleGardenView)
                                                                                                                {
                                                                                                                    // ScheduleGardenView leads to the garden-care
                                                                                                                    // command.
                                                                                                                    SelectGardenCareScheduleViewExecute(new bool?(true));
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (view == AllViews.ScheduleMaintenanceView)
                                                                                                                    {
                                                                                                                        SelectMaintenanceScheduleViewExecute(new bool?(true));
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (view == AllViews.ScheduleCOView)
                                                                                                                        {
                                                                                                                            // ScheduleCOView leads to the CO visit schedule
                                                                                                                            // command.
                                                                                                                            SelectCOVisitScheduleViewExecute(new bool?(true));
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (view == AllViews.PrintingView)
                                                                                                                            {
                                                                                                                                // PrintingView opens the save-and-print command; no
                                                                                                                                // branch here calls a command named for
                                                                                                                                // PrintingViewModel.
                                                                                                                                SelectSaveAndPrintViewExecute(new bool?(true));
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (view == AllViews.EmailView)
                                                                                                                                {
                                                                                                                                    // EmailView goes straight to the email command.
                                                                                                                                    // Reaching email from the print page goes through
                                                                                                                                    // NavigateEmailFromPrintExecute in EmailChanged
                                                                                                                                    // instead.
                                                                                                                                    SelectEmailViewExecute(new bool?(true));
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (view == AllViews.AppView)
                                                                                                                                    {
                                                                                                                                        SelectAppViewExecute(new bool?(true));
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (view == AllViews.MeView)
                                                                                                                                        {
                                                                                                                                            SelectMeViewExecute(new bool?(true));
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (view == AllViews.MeTasksView)
                                                                                                                                            {
                                                                                                                                                // MeTasksView selects the tasks command; the user
                                                                                                                                                // and automatic task pages have no branches of their
                                                                                                                                                // own here.
                                                                                                                                                SelectTasksViewExecute(new bool?(true));
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (view == AllViews.MeRegistrationView)
                                                                                                                                                {
                                                                                                                                                    SelectRegistrationViewExecute(new bool?(true));
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    if (view == AllViews.MeViewAlertsView)
                                                                                                                                                    {
                                                                                                                                                        // The alerts view in the Me area has its own
                                                                                                                                                        // command, distinct from MeView itself.
                                                                                                                                                        SelectMeViewAlertsViewExecute(new bool?(true));
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        if (view == AllViews.MeSettingsView)
                                                                                                                                                        {
                                                                                                                                                            SelectSettingsViewExecute(new bool?(true));
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            if (view == AllViews.MeUpdatesView)
                                                                                                                                                            {
                                                                                                                                                                // UpdateConnectorChanged also calls this same
                                                                                                                                                                // updates command, but with false, when an update
                                                                                                                                                                // becomes available.
                                                                                                                                                                SelectUpdatesViewExecute(new bool?(true));
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                if (view == AllViews.HelpView)
                                                                                                                                                                {
                                                                                                                                                                    SelectHelpViewExecute(new bool?(true));
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                {
                                                                                                                                                                    if (view == AllViews.HelpRequestPersonalView)
                                                                                                                                                                    {
                                                                                                                                                                        SelectHelpRequestPersonalViewExecute(new bool?(true));
                                                                                                                                                                    }
                                                                                                                                                                    else
                                                                                                                                                                    {
                                                                                                                                                                        if (view == AllViews.HelpOfferPersonalView)
                                                                                                                                                                        {
                                                                                                                                                                            SelectHelpOfferPersonalViewExecute(new bool?(true));
                                                                                                                                                                        }
                                                                                                                                                                        else
                                                                                                                                                                        {
                                                                                                                                                                            if (view == AllViews.HelpVideosView)
                                                                                                                                                                            {
                                                                                                                                                                                SelectHelpVideosViewExecute(new bool?(true));
                                                                                                                                                                            }
                                                                                                                                                                            else
                                                                                                                                                                            {
                                                                                                                                                                                if (view == AllViews.HelpTestimonialsView)
                                                                                                                                                                                {
                                                                                                                                                                                    // This is the last test. Any value not matched by
                                                                                                                                                                                    // the time control reaches here leaves the method
                                                                                                                                                                                    // without selecting a view.
                                                                                                                                                                                    SelectHelpTestimonialsViewExecute(new bool?(true));
                                                                                                                                                                                }
                                                                                                                                                                            }
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles only SharingStatus notifications and reads the status from a connector rather
        /// than from the sender. Settings.IsNewSharingServer is read on every notification: true
        /// consults SharingConnector1, false consults SharingConnector. Changing that flag
        /// therefore changes the connector checked at the next notification.
        /// </summary>
        private void SharingStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SharingStatus")
            {
                // The two branches apply the same four-state test and differ only in which
                // connector they read.
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    // All four inequalities must hold for the call to happen. For example, a
                    // status of Syncing or Disabled makes no call, while any status outside
                    // Connected, Connecting, Syncing and Disabled does.
                    if ((JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connected)
                        && (JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connecting)
                        && (JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Syncing)
                        && (JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Disabled)
                        )
                    {
                        // Passes false, unlike the navigation path, which passes true for the same
                        // command.
                        SelectCongregationSharingViewExecute(new bool?(false));
                    }
                }
                else
                {
                    // The older connector is checked with exactly the same four excluded states.
                    if ((JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connected)
                    && (JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connecting)
                    && (JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Syncing)
                    && (JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Disabled)
                    )
                    {
                        // Passes false, exactly as the branch for the new sharing server does.
                        SelectCongregationSharingViewExecute(new bool?(false));
                    }
                }                
            }
        }

        /// <summary>
        /// Navigates to email from the print page when SaveAndPrintViewModel reports
        /// CreateNewEmail. It checks both the property name and the current value, so a
        /// notification made while the flag is false is ignored.
        /// </summary>
        private void EmailChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CreateNewEmail")
            {
                // The value is read from the stored SaveAndPrintViewModel rather than from the
                // sender, and it is read at the moment the notification arrives.
                if (SaveAndPrintViewModel.CreateNewEmail)
                {
                    NavigateEmailFromPrintExecute();
                }                
            }
        }

        /// <summary>
        /// Opens the updates view when the update connector reports that a program update is
        /// available. Both the property name and the current trigger value are checked, so a
        /// notification made while the trigger is false does nothing.
        /// </summary>
        private void UpdateConnectorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgramUpdateAvailableTrigger")
            {
                if (this.UpdateConnector.ProgramUpdateAvailableTrigger)
                {
                    // Passes false, while navigation through SetNavigationViewModel calls this
                    // same command with true.
                    SelectUpdatesViewExecute(new bool?(false));
                }
            }
        }

        /// <summary>
        /// Reacts to three import/export notifications by name and ignores every other property
        /// name. A newly created congregation selects the congregation information view with false.
        /// The two refresh names call the matching refresh on TerritoriesViewModel, which must
        /// already be built.
        /// </summary>
        private void ImportExportChanged(object sender, PropertyChangedEventArgs e)
        {
            // The names are compared as plain strings, so a property renamed in the import/export
            // view model would no longer match any branch here.
            if (e.PropertyName == "NewCongregationCreated")
            {
                SelectCongregationInformationViewExecute(new bool?(false));
            }
            else
            {
                if (e.PropertyName == "RefreshTerritories")
                {
                    // The two refresh notifications are distinct: one reloads territories and the
                    // other reloads territory addresses, and neither triggers the other here.
                    TerritoriesViewModel.RefreshTerritories();
                }
                else
                {
                    if (e.PropertyName == "RefreshTerritoryAddresses")
                    {
                        TerritoriesViewModel.RefreshTerritoryAddresses();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards two kinds of request from the local public-talks page to the speaker-sharing
        /// view model. The values are read from the page's current selections at the moment the
        /// notification arrives. Any selection that is null leaves its default in place: an empty
        /// string for the congregation and speaker IDs, and 0 for the talk number and request ID.
        /// </summary>
        private void PublicTalksLocalOpenPublicSpeakerSharingRequestEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProcessOutgoingNewRequest")
            {
                // These defaults are what the sharing view model receives when nothing is
                // selected. For example, with no outline selected, talkNumber stays 0.
                string congregationID = "";
                string publicSpeakerID = "";
                int talkNumber = 0;
                int requestID = 0;

                // Each selection is null-checked on its own, so a selected speaker with no
                // selected congregation still sends the speaker's ID with an empty congregation
                // ID.
                if (PublicTalksLocalViewModel.SelectedPublicSpeakerCongregation != null)
                {
                    congregationID = PublicTalksLocalViewModel.SelectedPublicSpeakerCongregation.ID;
                }

                if (PublicTalksLocalViewModel.SelectedPublicSpeaker != null)
                {
                    publicSpeakerID = PublicTalksLocalViewModel.SelectedPublicSpeaker.ID;
                }

                if (PublicTalksLocalViewModel.SelectedOutline != null)
                {
                    talkNumber = PublicTalksLocalViewModel.SelectedOutline.Number;
                }

                if (PublicTalksLocalViewModel.SelectedPublicSpeakerRequest != null)
                {
                    requestID = PublicTalksLocalViewModel.SelectedPublicSpeakerRequest.ID;
                }

                // A new request sends the congregation ID, the selected request date, the speaker
                // ID and the talk number. The date is passed straight from the page with no null
                // check here.
                PublicSpeakerSharingViewModel.ProcessOutgoingNewRequest(congregationID, PublicTalksLocalViewModel.SelectedPublicSpeakerRequestDate, publicSpeakerID, talkNumber);
            }
            else
            {
                // Only reached when the name is not ProcessOutgoingNewRequest. Any name other than
                // these two leaves the method with no call.
                if (e.PropertyName == "ProcessOutgoingOpenRequest")
                {
                    // The same four selections are read again in this branch, in the same order as
                    // for a new request.
                    string congregationID = "";
                    string publicSpeakerID = "";
                    int talkNumber = 0;
                    int requestID = 0;

                    if (PublicTalksLocalViewModel.SelectedPublicSpeakerCongregation != null)
                    {
                        congregationID = PublicTalksLocalViewModel.SelectedPublicSpeakerCongregation.ID;
                    }

                    if (PublicTalksLocalViewModel.SelectedPublicSpeaker != null)
                    {
                        publicSpeakerID = PublicTalksLocalViewModel.SelectedPublicSpeaker.ID;
                    }

                    if (PublicTalksLocalViewModel.SelectedOutline != null)
                    {
                        talkNumber = PublicTalksLocalViewModel.SelectedOutline.Number;
                    }

                    if (PublicTalksLocalViewModel.SelectedPublicSpeakerRequest != null)
                    {
                        requestID = PublicTalksLocalViewModel.SelectedPublicSpeakerRequest.ID;
                    }

                    // An open request is identified only by the request ID; with no request
                    // selected, this passes 0.
                    PublicSpeakerSharingViewModel.ProcessOutgoingOpenRequest(requestID);
                }
            }
        }

        /// <summary>
        /// Forwards an incoming open request from the away page to the speaker-sharing view model.
        /// It reacts only to ProcessIncomingOpenRequest and ignores every other property name.
        /// </summary>
        private void PublicTalksAwayOpenPublicSpeakerSharingRequestEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProcessIncomingOpenRequest")
            {
                // Stays 0 when the away page has no selected request, and that 0 is then what gets
                // passed on.
                int requestID = 0;

                if (PublicTalksAwayViewModel.SelectedPublicSpeakerRequest != null)
                {
                    requestID = PublicTalksAwayViewModel.SelectedPublicSpeakerRequest.ID;
                }

                // The away page's request ID goes to the incoming-request method, while the local
                // page above uses the outgoing ones.
                PublicSpeakerSharingViewModel.ProcessOpenIncomingRequest(requestID);
            }
        }

        /// <summary>
        /// Adds a visited view to NavigationHistory and keeps the list short. It appends first,
        /// then lifts navigationIndex to at least 4, then drops the oldest entry when the count
        /// reaches 6.
        /// </summary>
        private void UpdateNavigationHistory(AllViews view)
        {
            NavigationHistory.Add(view);

            // Only raises the index: a value of 2 becomes 4, and 5 stays 5.
            if (navigationIndex < 4)
            {
                navigationIndex = 4;
            }

            // Checked after the add, so a list holding 5 grows to 6 and then loses its entry at
            // index 0, which leaves 5. Only equality with 6 is tested, so this keeps the list at 5
            // only while every entry arrives one at a time through this method.
            if (NavigationHistory.Count == 6)
            {
                NavigationHistory.RemoveAt(0);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds QuickStepWeeks from the CLM schedules in the month held by
        /// QuickStepSelectedMonth. The list is cleared first, so earlier weeks never remain. With
        /// no month selected it stays empty, and the change is still announced.
        /// </summary>
        private void SetQuickStepWeeks()
        {
            QuickStepWeeks.Clear();

            if (QuickStepSelectedMonth != null)
            {
                // Month matching compares yyyyMM strings, so two dates match when year and month
                // agree, whatever the day. Only schedules with LanguageGroupID equal to -2 are
                // kept. The OrderBy makes the weeks appear in ascending date order.
                var clmSchedules = JWSchedulerDataObject.CLMSchedulesList.Where(x => x.Date.ToString("yyyyMM") == QuickStepSelectedMonth.Date.ToString("yyyyMM") && x.LanguageGroupID == -2)
                                                         .OrderBy(x => x.Date);

                // One Week is added for each matching schedule, so two schedules with the same
                // date give two entries.
                foreach (var schedule in clmSchedules)
                {
                    // DisplayDate uses the user's DateFormat setting, Date keeps the raw value,
                    // and every week starts with IsSelected set to true.
                    QuickStepWeeks.Add(new Week()
                    {
                        Date = schedule.Date,
                        DisplayDate = schedule.Date.ToString(JWSchedulerDataObject.Settings.DateFormat),
                        IsSelected = true
                    });
                }
            }

            // Raised by name after the list is rebuilt, including when no month is selected and
            // the list is left empty.
            RaisePropertyChanged("QuickStepWeeks");
        }
       
        /// <summary>
        /// These three helpers each clear one folder through the data object's file writer. The
        /// updates and attachments folders pass false and the temp folder passes true.
        /// </summary>
        private void ClearUpdatesFolder() => JWSchedulerDataObject.FileWriter.ClearUpdatesFolder(false);

        private void ClearAttachmentsFolder() => JWSchedulerDataObject.FileWriter.ClearAttachmentsFolder(false);

        private void ClearTempFolder() => JWSchedulerDataObject.FileWriter.ClearTempFolder(true);

        /// <summary>
        /// The null-conditional operators mean a missing data object or a missing congregation
        /// sends a null ID to ProcessConnect instead of throwing here. The task is returned without
        /// being awaited, so any failure surfaces where the caller awaits it.
        /// </summary>
        private Task ConnectCongregationSharing() => CongregationSharingViewModel.ProcessConnect(JWSchedulerDataObject?.Congregation?.ID, false);

        /// <summary>
        /// Only the data object itself is null-guarded: if it is null the PIN passed is null, but
        /// Settings is dereferenced directly.
        /// </summary>
        private Task ConnectApp() => AppViewModel.ProcessConnect(JWSchedulerDataObject?.Settings.CongregationPIN);

        /// <summary>
        /// Returns the sharing view model's task unawaited, so the caller decides whether and when
        /// to await it.
        /// </summary>
        private Task InitialSyncMyCircuits() => PublicSpeakerSharingViewModel.InitialSyncMyCircuits();

        /// <summary>
        /// Like the sync helper above, this returns the task from ConnectReadOnly directly, so its
        /// completion and errors belong to whoever awaits it.
        /// </summary>
        private Task ConnectPublicSpeakerSharingReadOnly() => PublicSpeakerSharingViewModel.ConnectReadOnly();

        /// <summary>
        /// Hands the whole data object to the static DataMaintenance routine; nothing is returned
        /// or checked here.
        /// </summary>
        private void PerformDataMaintenance() => DataMaintenance.PerformDataMaintenance(JWSchedulerDataObject);

        /// <summary>
        /// Runs the update connector's check command. Its result reaches this view model only
        /// through notifications such as the ProgramUpdateAvailableTrigger handled above.
        /// </summary>
        private void CheckForUpdates() => UpdateConnector.CheckForUpdatesExecute();

        /// <summary>
        /// Shows a modal warning that lists the error-log folder from ProgramConstants. The dialog
        /// is owned by the application's main window and bound to this view model. ShowDialog
        /// blocks the caller until the user closes it.
        /// </summary>
        private void ShowLoadingErrorsMessage() => new CustomErrorSmallView("Warning: There were non-critical errors while loading NW Scheduler.\r\n\r\nIf you often see this message, please check your Error Logs and Contact Us for assistance.\r\n\r\nError Logs are located in: " + ProgramConstants.ERROR_LOGS_FOLDER, "")
        {
            Owner = Application.Current.MainWindow,
            DataContext = this
        }.ShowDialog();

        /// <summary>
        /// Writes an automatic backup through the file writer, passing false; no result is returned
        /// or checked here.
        /// </summary>
        private void WriteAutomaticBackup() => JWSchedulerDataObject.FileWriter.WriteAutomaticBackup(false);
    }
}
