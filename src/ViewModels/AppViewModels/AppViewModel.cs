/*
 * Runs the desktop side of the connected app. It chooses which app panel to show from the
 * connector's status, runs the enable, connect, region-change, PIN-change, resend and disable
 * workflows, and offers a network diagnostic. Status changes raised by the shared AppConnector
 * reach AppStatusChanged, which calls SetAppView to set NWPublisherAppView. The workflows call
 * ProcessConnect, which connects on a worker thread and then runs InitialConnectReceiveImportData
 * once per instance; _initialEnableOrUpdate lets setups skip the automatic imports during that
 * pass. AddAllDataToSendToApp flags current records for upload, and UpdateSummaryText refreshes
 * the computed summary counts together.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels;
using Google.Cloud.Firestore;
using System.Windows;
using JW_Scheduler.Views.AppViews;
using JW_Scheduler.Views.OtherViews;
using System.Net;
using JW_Scheduler.DataConnection;

namespace JW_Scheduler.ViewModels.AppViewModels
{
    /// <summary>
    /// Works almost entirely through the JWSchedulerDataObject passed to the constructor; its own
    /// fields hold only bound UI state, the status handler, two workflow flags and the diagnostic
    /// results.
    /// </summary>
    internal class AppViewModel : ObservableObject
    {
        /// <summary>
        /// Kept in a field so the delegate attached to the connector's PropertyChanged event is one
        /// known instance.
        /// </summary>
        private readonly PropertyChangedEventHandler _appStatusChangedEventHandler;

        /// <summary>
        /// Set during enable, region change and PIN change, and when SetAppView meets NoData. While
        /// true, InitialConnectReceiveImportData skips the reservation and territory imports but
        /// still receives app data and imports devices.
        /// </summary>
        private bool _initialEnableOrUpdate = false;
        /// <summary>
        /// Set once any step of the initial pass has run. After that
        /// InitialConnectReceiveImportData does nothing, so later connects made by this instance do
        /// not repeat the pass.
        /// </summary>
        private bool _hasInitialReceivedAndImportedData = false;

        /// <summary>
        /// A subscription is made only when a connector exists; without one, ProcessConnect shows
        /// an error dialog instead of connecting.
        /// </summary>
        public AppViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            if (JWSchedulerDataObject.AppConnector != null)
            {
                _appStatusChangedEventHandler = AppStatusChanged;
                JWSchedulerDataObject.AppConnector.PropertyChanged += _appStatusChangedEventHandler;
            }
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Starts on the enable panel until SetAppView picks a panel from the connector status.
        /// </summary>
        private AppViews _nWPublisherAppView = AppViews.EnableAppView;
        public AppViews NWPublisherAppView
        {
            get => _nWPublisherAppView;
            set
            {
                if (_nWPublisherAppView != value)
                {
                    _nWPublisherAppView = value;
                    RaisePropertyChanged();
                }
            }
        }


        /// <summary>
        /// Display name of the server whose ID matches Settings.AppServerID, or UNKNOWN when none
        /// matches. Being computed, it updates in the UI only when RaisePropertyChanged is called
        /// for it, as SetAppView, UpdateSummaryText and the region change do.
        /// </summary>
        public string AppServerRegion => JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.AppServerID)?.DisplayName ?? "UNKNOWN";
        /// <summary>
        /// Maps Settings.AppServerID to its position in AppServers, or -1 when no server matches.
        /// The setter writes the setting only for an in-range index naming a different server, so
        /// -1, Count or reselecting the current server changes nothing.
        /// </summary>
        public int SelectedAppRegionIndex
        {
            get => JWSchedulerDataObject.AppServers.FindIndex(x => x.ID == JWSchedulerDataObject.Settings.AppServerID);
            set
            {
                if (value >= 0 && value < JWSchedulerDataObject.AppServers.Count && JWSchedulerDataObject.AppServers.ElementAt(value).ID != JWSchedulerDataObject.Settings.AppServerID)
                {
                    JWSchedulerDataObject.Settings.AppServerID = JWSchedulerDataObject.AppServers.ElementAt(value).ID;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Index picked in the region chooser. It is kept apart from SelectedAppRegionIndex so the
        /// stored server setting stays untouched until the change is confirmed.
        /// </summary>
        private int _selectedNewAppServerIndex = 0;
        public int SelectedNewAppServerIndex
        {
            get => _selectedNewAppServerIndex;
            set
            {
                if (_selectedNewAppServerIndex != value)
                {
                    _selectedNewAppServerIndex = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// True while the region chooser is shown; set by CheckIfAnyAppDataToReceiveAsync and
        /// cleared on confirm or cancel.
        /// </summary>
        private bool _isChangingAppServer = false;
        public bool IsChangingAppServer
        {
            get => _isChangingAppServer;
            set
            {
                if (_isChangingAppServer != value)
                {
                    _isChangingAppServer = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// True while the new-PIN entry is shown, after the warning in ChangePINExecute is
        /// accepted.
        /// </summary>
        private bool _isChangingPIN = false;
        public bool IsChangingPIN
        {
            get => _isChangingPIN;
            set
            {
                if (_isChangingPIN != value)
                {
                    _isChangingPIN = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Raw PIN typed on the connect panel; ConnectExecuteAsync normalizes it into Settings and
        /// then clears it.
        /// </summary>
        private string _congregationPIN = "";
        public string CongregationPIN
        {
            get => _congregationPIN;
            set
            {
                if (_congregationPIN != value)
                {
                    _congregationPIN = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Each change reruns the weak-PIN check, so NewCongregationPINWarning and the
        /// ConfirmChangePIN guard follow every edit of the new PIN.
        /// </summary>
        private string _newCongregationPIN = "";
        public string NewCongregationPIN
        {
            get => _newCongregationPIN;
            set
            {
                if (_newCongregationPIN != value)
                {
                    _newCongregationPIN = value;
                    RaisePropertyChanged();
                    SetCongregationPINWarningText();
                }
            }
        }
        /// <summary>
        /// Empty when the new PIN passes the pattern check; CanConfirmChangePINExecute requires it
        /// to be empty.
        /// </summary>
        private string _newCongregationPINWarning = "";
        public string NewCongregationPINWarning
        {
            get => _newCongregationPINWarning;
            set
            {
                if (_newCongregationPINWarning != value)
                {
                    _newCongregationPINWarning = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// These counts and percentages are recomputed on every read from the shared lists and have
        /// no setters. UpdateSummaryText must therefore raise their change notifications after
        /// persons or devices are imported.
        /// </summary>
        public int AppPersonsCount => JWSchedulerDataObject.PersonsListApp.Count();
        /// <summary>
        /// Counts app persons with at least one device whose PersonID matches, so a person with
        /// three devices counts once. Delegated persons who own a device are counted here too.
        /// </summary>
        public int ConnectedPersonsCount => JWSchedulerDataObject.PersonsListApp.Count(x => JWSchedulerDataObject.Devices.Any(y => y.PersonID == x.PersonID));
        /// <summary>
        /// A person with a non-zero DelegateID counts as delegated whether or not they also own a
        /// device.
        /// </summary>
        public int DelegatedPersonsCount => JWSchedulerDataObject.PersonsListApp.Count(x => x.DelegateID != 0);
        /// <summary>
        /// Persons who are neither delegated nor own a device. With 10 app persons, 6 of them with
        /// devices and 1 delegated without one, the result is 3.
        /// </summary>
        public int NotConnectedPersonsCount => JWSchedulerDataObject.PersonsListApp.Count(x => x.DelegateID == 0 && !JWSchedulerDataObject.Devices.Any(y => y.PersonID == x.PersonID));
        /// <summary>
        /// Converts to double before dividing so integer division cannot round down to 0. For 3 of
        /// 10 the value is 30 and the text is " (30%)". With zero app persons the floating-point
        /// division gives NaN rather than throwing.
        /// </summary>
        public string NotConnectedPersonsPercentage => " (" + ((NotConnectedPersonsCount / Convert.ToDouble(AppPersonsCount)) * 100).ToString("0") + "%)";

        public int DevicesCount => JWSchedulerDataObject.Devices.Count();
        /// <summary>
        /// A device counts as current when the first three characters of its version equal those of
        /// Settings.LatestAppVersion. With latest 2.4.1, device 2.4.0 is current, 2.3.9 is old, and
        /// a two-character version is old.
        /// </summary>
        public int LatestAppVersionCount => JWSchedulerDataObject.Devices.Count(x => x.Version.Length >= 3 && x.Version.Substring(0, 3) == JWSchedulerDataObject.Settings.LatestAppVersion.Substring(0, 3));
        public string LatestAppVersionPercentage => " (" + ((LatestAppVersionCount / Convert.ToDouble(DevicesCount)) * 100).ToString("0") + "%)";
        /// <summary>
        /// The exact complement of LatestAppVersionCount, so the two counts add up to DevicesCount
        /// and the two percentages to about 100.
        /// </summary>
        public int OldAppVersionCount => JWSchedulerDataObject.Devices.Count(x => x.Version.Length < 3 || x.Version.Substring(0, 3) != JWSchedulerDataObject.Settings.LatestAppVersion.Substring(0, 3));
        public string OldAppVersionPercentage => " (" + ((OldAppVersionCount / Convert.ToDouble(DevicesCount)) * 100).ToString("0") + "%)";

        /// <summary>
        /// True for a subscribed program whose user has edit access to congregation sharing; the
        /// region and PIN change guards repeat this same pair of checks.
        /// </summary>
        public bool IsAppAdministrator => JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotSubscribedOrRenewed && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;

        /// <summary>
        /// Shows the field service group name in parentheses when the user's
        /// PublisherRecordsGroupID is positive, and an empty string otherwise.
        /// </summary>
        public string ReceiveFieldServiceGroup => JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID > 0 ? "(" + JWSchedulerDataObject.GetFieldServiceGroupName(JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID) + ")" : "";

        /// <summary>
        /// Picks the panel from the connector status and app settings, and the order of checks
        /// matters. Connecting and Error come before AppEnabled, so a disabled app that is
        /// connecting still shows the connecting panel. NoData applies only once the app is
        /// enabled, and any unmatched status falls through to the waiting panel.
        /// </summary>
        public void SetAppView()
        {
            // AppServerRegion is computed, so it is refreshed on every view change in case the
            // server setting moved.
            RaisePropertyChanged("AppServerRegion");
            if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connecting)
            {
                NWPublisherAppView = AppViews.ConnectingView;
            }
            else if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Error)
            {
                // Errors that IsInternetError recognizes from the message text get their own
                // panel; any other error goes to the generic error panel.
                if (CongregationSharingHelpers.IsInternetError(JWSchedulerDataObject.AppConnector.ErrorMessage))
                {
                    NWPublisherAppView = AppViews.InternetConnectionErrorView;
                }
                else
                {
                    NWPublisherAppView = AppViews.ErrorView;
                }
            }
            else if (!JWSchedulerDataObject.CongregationApp.AppEnabled)
            {
                NWPublisherAppView = AppViews.EnableAppView;
            }
            else if (JWSchedulerDataObject.CongregationApp.AppEnabled && JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.NoData)
            {
                NWPublisherAppView = AppViews.NoDataView;
                // Marks the next initial pass as part of a setup, so its automatic imports are
                // skipped.
                _initialEnableOrUpdate = true;
            }
            else if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.CodeIncorrect)
            {
                // With no saved PIN there is nothing wrong to report, so the connect panel opens
                // without an error message. With a saved PIN the incorrect-PIN text is shown.
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.CongregationPIN))
                {
                    JWSchedulerDataObject.AppConnector.ErrorMessage = "";
                }
                else
                {
                    JWSchedulerDataObject.AppConnector.ErrorMessage = JWSchedulerDataObject.ProgramUI.CongregationPINIncorrect;
                }
                NWPublisherAppView = AppViews.ConnectToNWPublisherAppView;
            }
            else if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.AppServerNull)
            {
                // A missing server sends the user to the same connect panel as a wrong PIN.
                NWPublisherAppView = AppViews.ConnectToNWPublisherAppView;
            }
            else if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
            {
                NWPublisherAppView = AppViews.MainView;
            }
            else
            {
                NWPublisherAppView = AppViews.WaitingToConnectView;
            }
        }

        /// <summary>
        /// Raises change notifications for the region and for every computed count and percentage,
        /// so bound summary text re-reads them after devices are imported.
        /// </summary>
        private void UpdateSummaryText()
        {
            RaisePropertyChanged(nameof(AppServerRegion));
            RaisePropertyChanged(nameof(AppPersonsCount));
            RaisePropertyChanged(nameof(ConnectedPersonsCount));
            RaisePropertyChanged(nameof(DelegatedPersonsCount));
            RaisePropertyChanged(nameof(NotConnectedPersonsCount));
            RaisePropertyChanged(nameof(NotConnectedPersonsPercentage));

            RaisePropertyChanged(nameof(DevicesCount));
            RaisePropertyChanged(nameof(LatestAppVersionCount));
            RaisePropertyChanged(nameof(LatestAppVersionPercentage));
            RaisePropertyChanged(nameof(OldAppVersionCount));
            RaisePropertyChanged(nameof(OldAppVersionPercentage));
        }

        /// <summary>
        /// Connects with the given PIN and, on success, runs the one-time import pass. Callers read
        /// AppStatus afterwards to choose their next step, so the status that Connect leaves is the
        /// method's effective result.
        /// </summary>
        public async Task ProcessConnect(string congregationPIN)
        {
            if (string.IsNullOrWhiteSpace(congregationPIN) && JWSchedulerDataObject.AppConnector != null)
            {
                // A blank PIN sets CodeIncorrect without calling Connect, so no network call is
                // made and SetAppView leads to the connect panel.
                JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.CodeIncorrect;
                return;
            }

            if (JWSchedulerDataObject.AppConnector != null)
            {
                // Task.Run keeps the blocking Connect call off the UI thread; the code after the
                // await reads the status it left.
                await Task.Run(() => JWSchedulerDataObject.AppConnector.Connect(congregationPIN));

                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                {
                    // When publisher information is on but the program status is Individual or
                    // CongregationBronze, the feature and all eight elder and ministerial servant
                    // levels are reset to 0. The congregation and publishers are then flagged for
                    // sending, so the reset settings go out with the next upload.
                    if (JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation)
                    {
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
                        {
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation = false;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports = 0;
                            JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports = 0;
                            JWSchedulerDataObject.Congregation.SendToApp = true;
                            JWSchedulerDataObject.PublishersSendToApp = true;
                        }
                    }

                    // Does nothing if an earlier pass in this instance already ran; see
                    // _hasInitialReceivedAndImportedData.
                    await InitialConnectReceiveImportData();
                }
            }
            else
            {
                // Without a connector nothing is attempted, and the dialog asks the user to
                // restart.
                ShowAppConnectorNullError();
                return;
            }
        }

        private void ShowAppConnectorNullError()
        {
            // Dispatcher.Invoke runs the modal error dialog on the UI thread, whichever thread
            // calls this method.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CustomErrorSmallView custWindow = new CustomErrorSmallView("ProcessConnect() - AppConnector NULL. Please restart NW Scheduler and try again.", "")
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                custWindow.ShowDialog();
            }));
        }

        /// <summary>
        /// Unless a setup is in progress, imports public witnessing reservations and territory
        /// addresses and assignments where the app shows them and the user has edit rights. It then
        /// receives app data when allowed, imports devices and refreshes the summary. Each step
        /// re-checks Connected, so a step that leaves another status stops the steps after it.
        /// </summary>
        public async Task InitialConnectReceiveImportData()
        {
            if (!_hasInitialReceivedAndImportedData)
            {
                // Skipped while _initialEnableOrUpdate is set, so only the receive and device
                // steps run during enable, region and PIN changes.
                if (!_initialEnableOrUpdate)
                {
                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing && JWSchedulerDataObject.CongregationApp.AppAllowReservations && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit)
                    {
                        // Task.Run moves each blocking import off the UI thread, and the awaits
                        // keep the steps in sequence.
                        await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportPublicWitnessingReservations());
                        _hasInitialReceivedAndImportedData = true;
                    }

                    // Addresses and assignments share one condition and run one after the other,
                    // addresses first.
                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.CongregationApp.AppShowTerritories && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
                    {
                        await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedTerritoryAddresses());
                        _hasInitialReceivedAndImportedData = true;
                    }

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.CongregationApp.AppShowTerritories && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
                    {
                        await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedTerritoryAssignments());
                        _hasInitialReceivedAndImportedData = true;
                    }
                }

                // CanReceiveAppData gates only this step. Here false is passed, whereas the check
                // before a region change passes true.
                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.UserAccess.CanReceiveAppData)
                {
                    await Task.Run(() => JWSchedulerDataObject.AppConnector.ReceiveAppData(false));
                    _hasInitialReceivedAndImportedData = true;
                }

                // Devices are imported on every pass that is still connected, and the new counts
                // go to both the bound summary and the diagnostics report.
                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                {
                    await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedDevices());
                    UpdateSummaryText();
                    JWSchedulerDataObject.DiagnosticsReport.ConnectedAppPersons = ConnectedPersonsCount;
                    JWSchedulerDataObject.DiagnosticsReport.DevicesCount = DevicesCount;
                    // Also set after the device step, so a user who qualifies for no import still
                    // ends the one-time pass here.
                    _hasInitialReceivedAndImportedData = true;
                }
            }

        }

        /// <summary>
        /// Deletes the app on the current server, then clears the enable flag, both stored PINs,
        /// all pending sends and all devices before choosing the panel. With AppEnabled now false,
        /// SetAppView shows the enable panel unless the status is Connecting or Error. Returns true
        /// once these steps finish.
        /// </summary>
        public async Task<bool> DisableApp()
        {
            // Passes false, whereas the region change passes true for the same call on the old
            // server.
            await JWSchedulerDataObject.AppConnector.DeleteApp(JWSchedulerDataObject.Settings.AppServerID, false);
            JWSchedulerDataObject.CongregationApp.AppEnabled = false;
            JWSchedulerDataObject.CongregationApp.CongregationPIN = "";
            JWSchedulerDataObject.Settings.CongregationPIN = "";
            JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.All);
            JWSchedulerDataObject.RemoveAllDevices();

            SetAppView();
            return true;
        }

        /// <summary>
        /// Flags every record the app should hold as SendToApp, queues meeting-week dates, and
        /// finally builds the send summary; the method itself sends nothing.
        /// </summary>
        private void AddAllDataToSendToApp()
        {
            JWSchedulerDataObject.Congregation.SendToApp = true;

            // Only announcements and documents whose expiry is not before the current date and
            // time are flagged.
            foreach (CongregationAnnouncement msg in JWSchedulerDataObject.CongregationAnnouncementsList.Where(x => x.ExpiryDate >= DateTime.Now))
            {
                msg.SendToApp = true;
            }

            foreach (CongregationDocument msg in JWSchedulerDataObject.CongregationDocumentsList.Where(x => x.ExpiryDate >= DateTime.Now).ToList())
            {
                msg.SendToApp = true;
            }

            // Events qualify if they started within the last six days or have not yet ended, so an
            // event that began ten days ago and ends tomorrow is still sent.
            foreach (CongregationEvent log in JWSchedulerDataObject.CongregationEventsList.Where(x => (x.StartDate >= DateTime.Now.AddDays(-6) || x.EndDate > DateTime.Now)))
            {
                log.SendToApp = true;
            }

            // For each midweek language group, queues one date per week, starting from the Monday
            // the helper returns for six days back. Dates run up to the configured number of
            // months ahead, and each (date, group ID) pair goes into both the assignment and the
            // duty date collections.
            foreach (OtherGroup group in JWSchedulerDataObject.LanguageGroupsMidweekMeeting)
            {
                for (DateTime day = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday); day < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_CLM_SCHEDULE); day = day.AddDays(7))
                {
                    JWSchedulerDataObject.MidweekMeetingScheduleAssignmentsSendToAppDates.Add((day, group.ID));
                    JWSchedulerDataObject.MidweekMeetingScheduleDutiesSendToAppDates.Add((day, group.ID));
                }
            }

            // Same weekly walk for weekend groups, anchored on Saturday and bounded by the weekend
            // month limit.
            foreach (OtherGroup group in JWSchedulerDataObject.LanguageGroupsWeekendMeeting)
            {
                for (DateTime day = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Saturday); day < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_WEEKEND_SCHEDULE); day = day.AddDays(7))
                {
                    JWSchedulerDataObject.WeekendMeetingScheduleAssignmentsSendToAppDates.Add((day, group.ID));
                    JWSchedulerDataObject.WeekendMeetingScheduleDutiesSendToAppDates.Add((day, group.ID));
                }
            }

            // For each week in range, flags the existing schedule on that date. If there is none,
            // it adds a new flagged schedule holding only the date, so this step can grow
            // FieldServiceSchedules.
            if (JWSchedulerDataObject.CongregationApp.AppShowFieldServiceSchedule)
            {
                for (DateTime day = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday); day < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE); day = day.AddDays(7))
                {
                    FieldServiceSchedule fieldServiceSchedule = JWSchedulerDataObject.FieldServiceSchedules.FirstOrDefault(x => x.Date.Date == day.Date);
                    if (fieldServiceSchedule != null)
                    {
                        fieldServiceSchedule.SendToApp = true;
                        // continue skips the add, so no week gets a second schedule from this
                        // loop.
                        continue;
                    }

                    JWSchedulerDataObject.FieldServiceSchedules.Add(new FieldServiceSchedule()
                    {
                        Date = day,
                        SendToApp = true
                    });
                }
            }

            if (JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing)
            {
                JWSchedulerDataObject.PublicWitnessingScheduleSendToApp = true;
                // Flags the schedule as a whole plus every reservation from the start Monday up to
                // the field-service month limit.
                foreach (PublicWitnessingReservation pwr in JWSchedulerDataObject.PublicWitnessingReservationsList.Where(x => x.Date.Date >= HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6), DayOfWeek.Monday).Date && x.Date.Date < DateTime.Now.AddMonths(ProgramConstants.MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE)))
                {
                    pwr.SendToApp = true;
                }
            }

            if (JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                // Only territories with an assignment date from GetTerritoryDateAssigned are sent,
                // and for each only the first matching address record is flagged.
                foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null))
                {
                    territory.SendToApp = true;

                    TerritoryAddress ta = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territory.ID);
                    if (ta != null)
                    {
                        ta.SendToApp = true;
                    }
                }
            }

            // All app persons are flagged, with no date filter.
            foreach (Person p in JWSchedulerDataObject.PersonsListApp)
            {
                p.SendToApp = true;
            }

            // Midweek assignments dated seven days ago or later are sent only when a person is set
            // and they are not drafts.
            foreach (CLMAssignment a in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date >= DateTime.Now.AddDays(-7) && x.PersonID > 0 && !x.Draft))
            {
                a.SendToApp = true;
            }

            foreach (Assignment a in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date >= DateTime.Now.AddDays(-7) && x.PersonID > 0))
            {
                // Local public talks are skipped when the speaker belongs to another congregation.
                if (a.Type == AssignmentTypes.LocalPublicTalk && a.PublicSpeakerCongregationID != JWSchedulerDataObject.Congregation.ID) { continue; }

                // Field service assignment types are sent only when the congregation opts in; all
                // other types are sent.
                if (JWSchedulerDataObject.CongregationApp.SendFieldServiceAssignments || !HelperMethods.IsAssignmentFieldService(a.Type))
                {
                    a.SendToApp = true;
                }
            }

            foreach (Duty duty in JWSchedulerDataObject.DutiesList)
            {
                // Garden Care assignments from the start of the current month are always sent when option is "By Period"
                bool gardenCareThisMonth = HelperMethods.IsGardenCareDuty(duty.Type) && JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                // Maintenance assignments from the start of the current month are always sent
                bool maintenanceThisMonth = HelperMethods.IsMaintenanceDuty(duty.Type) && duty.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                // Other duties need a date seven days ago or later. On the 20th, a maintenance
                // duty dated the 3rd is still sent, while an ordinary duty from the 3rd is
                // skipped.
                if (!gardenCareThisMonth && !maintenanceThisMonth && duty.Date < DateTime.Now.AddDays(-7)) { continue; }

                // Duties given to a neighbor congregation or with no user are skipped even when
                // their date qualifies.
                if (duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation || duty.UserID <= 0) { continue; }

                duty.SendToApp = true;
            }

            JWSchedulerDataObject.CreateAppDataToSendSummary();
        }

        /// <summary>
        /// Removes spaces, hyphens and underscores before checking, so "1357-2468" is checked as
        /// 13572468 and passes. A warning is set for a leading zero, any digit tripled, the runs
        /// 1234, 5678 and 9876, three fixed sequences, or 197 to 202 appearing anywhere except at
        /// the end. For example, 35820193 is flagged for its inner 201, while 35814201 is not
        /// flagged by that rule.
        /// </summary>
        private void SetCongregationPINWarningText()
        {
            string _newCongregationPIN = NewCongregationPIN.Replace(" ", "").Replace("-", "").Replace("_", "");

            if (_newCongregationPIN.StartsWith("0") || _newCongregationPIN.Contains("1914") || _newCongregationPIN.Contains("666") || _newCongregationPIN.Contains("607") ||
                (_newCongregationPIN.Contains("197") && !_newCongregationPIN.EndsWith("197")) ||
                    (_newCongregationPIN.Contains("198") && !_newCongregationPIN.EndsWith("198")) ||
                    (_newCongregationPIN.Contains("199") && !_newCongregationPIN.EndsWith("199")) ||
                    (_newCongregationPIN.Contains("200") && !_newCongregationPIN.EndsWith("200")) ||
                    (_newCongregationPIN.Contains("201") && !_newCongregationPIN.EndsWith("201")) ||
                    (_newCongregationPIN.Contains("202") && !_newCongregationPIN.EndsWith("202")) ||

                _newCongregationPIN.Contains("9876") || _newCongregationPIN.Contains("1234") || _newCongregationPIN.Contains("5678") ||
                _newCongregationPIN.Contains("000") || _newCongregationPIN.Contains("111") || _newCongregationPIN.Contains("222") || _newCongregationPIN.Contains("333") || _newCongregationPIN.Contains("444") || _newCongregationPIN.Contains("555") || _newCongregationPIN.Contains("666") || _newCongregationPIN.Contains("777") || _newCongregationPIN.Contains("888") || _newCongregationPIN.Contains("999"))
            {
                // The warning text comes from ProgramUI; only an empty warning lets
                // ConfirmChangePIN run.
                NewCongregationPINWarning = JWSchedulerDataObject.ProgramUI.AppNewCongregationPINWarning;
            }
            else
            {
                NewCongregationPINWarning = "";
            }
        }
        /// <summary>
        /// Reacts only to AppStatus changes; the property name is compared as a literal string, so
        /// it must match the connector's property exactly.
        /// </summary>
        private void AppStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AppStatus")
            {
                SetAppView();
            }
        }


        /// <summary>
        /// Each command getter builds a new RelayCommand on every read, pairing the execute method
        /// with its CanExecute guard where one exists.
        /// </summary>
        public ICommand EnableApp
        {
            get
            {
                return new RelayCommand(EnableAppExecuteAsync, CanEnableAppExecute);
            }
        }

        /// <summary>
        /// Enabling needs a valid congregation ID, an active subscription and edit access to
        /// congregation sharing.
        /// </summary>
        private bool CanEnableAppExecute()
        {
            return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotSubscribedOrRenewed && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// After confirmation, marks the app enabled and generates a new congregation PIN plus a
        /// separate PIN stored in AppCOPIN. The congregation record is created, the app reconnects
        /// and all data is flagged only when the first connect leaves NoData. The final view choice
        /// and the PIN reminder follow in every confirmed case.
        /// </summary>
        private async void EnableAppExecuteAsync()
        {
            CustomAreYouSure custWindow = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                JWSchedulerDataObject.CongregationApp.AppEnabled = true;
                // Set before connecting so the connect passes below skip the automatic imports.
                _initialEnableOrUpdate = true;

                JWSchedulerDataObject.Settings.CongregationPIN = HelperMethods.GenerateCongregationPIN();
                JWSchedulerDataObject.CongregationApp.AppCOPIN = HelperMethods.GenerateAppPersonPIN();

                // The literal "CREATE" is passed in place of a PIN, and only a resulting NoData
                // status leads on to creating the congregation record.
                await ProcessConnect("CREATE");

                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.NoData)
                {
                    await JWSchedulerDataObject.AppConnector.CreateUpdateCongregation();

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                    {
                        // This connect runs the one-time pass with the imports skipped, unless an
                        // earlier pass in this instance already ran.
                        await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);

                        if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                        {
                            // Holds Connecting for four seconds while everything is flagged, then
                            // returns to Connected. Each change reaches SetAppView through
                            // AppStatusChanged when the connector raises it.
                            JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connecting;
                            AddAllDataToSendToApp();
                            await Task.Delay(4000);
                            JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connected;

                            // The send summary dialog is shown through the dispatcher on the UI
                            // thread.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                AppSendAppDataMessageView appSendAppDataMessageView = new AppSendAppDataMessageView()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                appSendAppDataMessageView.ShowDialog();
                            }));

                        }


                        // Cleared only on this path; if creating the record does not leave
                        // Connected, the flag stays set.
                        _initialEnableOrUpdate = false;
                        // Elders are emailed through whichever sharing connector
                        // Settings.IsNewSharingServer selects. The last argument here is N/A,
                        // whereas the region change passes the region name.
                        if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                        {
                            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                            {
                                JWSchedulerDataObject.SharingConnector1.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.Enabled}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                            }
                            else
                            {
                                JWSchedulerDataObject.SharingConnector.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.Enabled}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                            }
                        }
                    }
                }

                // Runs in every confirmed case, so even a failed create ends on the panel that
                // matches the final status.
                SetAppView();

                AppCongregationPINReminderView rmCongregationPINView = new AppCongregationPINReminderView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                rmCongregationPINView.ShowDialog();

                // Records that the reminder was shown; ConfirmChangePIN sets it back to false.
                JWSchedulerDataObject.Settings.SeenCongregationPINMessage = true;
            }
        }

        public ICommand Connect
        {
            get
            {
                return new RelayCommand(ConnectExecuteAsync, CanConnectExecuteAsync);
            }
        }

        /// <summary>
        /// The PIN counts only after spaces, hyphens and underscores are removed, so an entry of "-
        /// -" keeps Connect disabled.
        /// </summary>
        private bool CanConnectExecuteAsync()
        {
            return HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID) && !string.IsNullOrWhiteSpace(CongregationPIN.Replace(" ","").Replace("-","").Replace("_",""));
        }

        private async void ConnectExecuteAsync()
        {
            // The normalized PIN is stored in Settings before connecting.
            JWSchedulerDataObject.Settings.CongregationPIN = CongregationPIN.Replace(" ", "").Replace("-", "").Replace("_", "");
            // Cleared so the typed PIN does not stay in the bound field.
            CongregationPIN = "";
            await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);
        }

        public ICommand Reconnect
        {
            get
            {
                return new RelayCommand(ReconnectExecuteAsync);
            }
        }

        /// <summary>
        /// Has no guard, so a blank saved PIN goes straight to the CodeIncorrect path of
        /// ProcessConnect.
        /// </summary>
        private async void ReconnectExecuteAsync()
        {
            await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);
        }

        public ICommand ChangeAppServer
        {
            get
            {
                return new RelayCommand(ChangeAppServerExecute, CanChangeAppServerExecute);
            }
        }

        /// <summary>
        /// The same condition as IsAppAdministrator.
        /// </summary>
        private bool CanChangeAppServerExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotSubscribedOrRenewed && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// After the warning is accepted, starts CheckIfAnyAppDataToReceiveAsync without awaiting
        /// it, so the command returns while the final imports are still running.
        /// </summary>
        private void ChangeAppServerExecute()
        {
            CustomWarningSmallView custWindow = new CustomWarningSmallView(
                    JWSchedulerDataObject.ProgramUI.WarningAppAllUsersDisconnectReconnectRegionMessage,
                    JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                CheckIfAnyAppDataToReceiveAsync();
            }
        }

        /// <summary>
        /// Pulls in app-side changes one last time, using ReceiveAppData(true), before the user may
        /// leave the current server. If data is still waiting afterwards, a three-part message is
        /// shown instead of the chooser. Otherwise the chooser opens preselected on the current
        /// server.
        /// </summary>
        private async Task CheckIfAnyAppDataToReceiveAsync()
        {
            // import all app data one last time
            if (JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing && JWSchedulerDataObject.CongregationApp.AppAllowReservations)
            {
                await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportPublicWitnessingReservations());
            }

            if (JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedTerritoryAddresses());
                await Task.Run(() => JWSchedulerDataObject.AppConnector.AutomaticallyImportUpdatedTerritoryAssignments());
            }

            // Runs even when the app shows neither reservations nor territories.
            await Task.Run(() => JWSchedulerDataObject.AppConnector.ReceiveAppData(true));

            // check for updates before switching regions
            if (JWSchedulerDataObject.HasAppDataToReceive)
            {
                CustomWarningInformationMediumView custWindow = new CustomWarningInformationMediumView(
                    JWSchedulerDataObject.ProgramUI.AppDataWaitingToReceiveMessage1,
                    JWSchedulerDataObject.ProgramUI.AppDataWaitingToReceiveMessage2,
                    JWSchedulerDataObject.ProgramUI.AppDataWaitingToReceiveMessage3)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                custWindow.ShowDialog();
            }
            else
            {
                // Preselecting the current server means confirming without another pick changes
                // nothing, because the confirm step ignores the same ID.
                SelectedNewAppServerIndex = JWSchedulerDataObject.AppServers.FindIndex(x => x.ID == JWSchedulerDataObject.Settings.AppServerID);
                IsChangingAppServer = true;
            }
        }

        public ICommand ConfirmChangeAppServer
        {
            get
            {
                return new RelayCommand(ConfirmChangeAppServerExecuteAsync, CanConfirmChangeAppServerExecute);
            }
        }

        private bool CanConfirmChangeAppServerExecute()
        {
            // Accepts indexes from 0 up to the server count; the execute method separately ignores
            // any index that has no server.
            return SelectedNewAppServerIndex >= 0 && SelectedNewAppServerIndex <= JWSchedulerDataObject.AppServers.Count;
        }

        /// <summary>
        /// Moves the app to another server. It deletes the app on the old server, removes all
        /// devices and switches Settings.AppServerID. It then repeats the enable sequence on the
        /// new server: the CREATE connect, record creation, the PIN connect and full flagging.
        /// Nothing happens for a cancelled dialog, an index with no server, or the current server.
        /// </summary>
        private async void ConfirmChangeAppServerExecuteAsync()
        {
            CustomAreYouSure custWindow = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                // ElementAtOrDefault returns null for an index with no server, which the check
                // below then skips.
                AppServer appServer = JWSchedulerDataObject.AppServers.ElementAtOrDefault(SelectedNewAppServerIndex);

                if (appServer != null && appServer.ID != JWSchedulerDataObject.Settings.AppServerID)
                {
                    _initialEnableOrUpdate = true;
                    IsChangingAppServer = false;

                    // The delete uses the old server ID, so the setting must be switched only
                    // after it.
                    await JWSchedulerDataObject.AppConnector.DeleteApp(JWSchedulerDataObject.Settings.AppServerID, true);
                    JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connecting;
                    JWSchedulerDataObject.RemoveAllDevices();

                    JWSchedulerDataObject.Settings.AppServerID = appServer.ID;
                    // Raised by hand because AppServerRegion is computed from the setting just
                    // changed.
                    RaisePropertyChanged("AppServerRegion");

                    await ProcessConnect("CREATE");

                    if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.NoData)
                    {
                        await JWSchedulerDataObject.AppConnector.CreateUpdateCongregation();

                        if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                        {
                            // Status is set to Connecting before the PIN connect, which the enable
                            // flow does not do.
                            JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connecting;
                            await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);

                            if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                            {
                                JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connecting;
                                AddAllDataToSendToApp();
                                await Task.Delay(4000);
                                JWSchedulerDataObject.AppConnector.AppStatus = AppStatus.Connected;

                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    AppSendAppDataMessageView appSendAppDataMessageView = new AppSendAppDataMessageView()
                                    {
                                        Owner = Application.Current.MainWindow,
                                        DataContext = this
                                    };
                                    appSendAppDataMessageView.ShowDialog();
                                }));
                            }

                            _initialEnableOrUpdate = false;
                            if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                            {
                                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                                {
                                    // The region name passed is now the new server's, since the
                                    // setting was switched above.
                                    JWSchedulerDataObject.SharingConnector1.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.RegionChanged}", JWSchedulerDataObject.GetMyLogName(), AppServerRegion);
                                }
                                else
                                {
                                    JWSchedulerDataObject.SharingConnector.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.RegionChanged}", JWSchedulerDataObject.GetMyLogName(), AppServerRegion);
                                }
                            }
                        }
                    }
                    // The final view choice and flag reset run for every confirmed move to a new
                    // server, whatever the connect results were.
                    SetAppView();
                    _initialEnableOrUpdate = false;


                }
            }
        }

        public ICommand CancelChangeAppServer
        {
            get
            {
                return new RelayCommand(CancelChangeAppServerExecute);
            }
        }

        private void CancelChangeAppServerExecute()
        {
            IsChangingAppServer = false;
        }

        public ICommand ChangePIN
        {
            get
            {
                return new RelayCommand(ChangePINExecute, CanChangePINExecute);
            }
        }

        private bool CanChangePINExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotSubscribedOrRenewed && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Only opens the new-PIN entry once the warning is accepted; nothing is changed yet.
        /// </summary>
        private void ChangePINExecute()
        {
            CustomWarningSmallView custWindow = new CustomWarningSmallView(
                JWSchedulerDataObject.ProgramUI.WarningAppAllUsersDisconnectReconnectCongregationPINMessage,
                JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                IsChangingPIN = true;
            }
        }

        public ICommand ConfirmChangePIN
        {
            get
            {
                return new RelayCommand(ConfirmChangePINExecuteAsync, CanConfirmChangePINExecute);
            }
        }

        private bool CanConfirmChangePINExecute()
        {
            // Confirming needs no warning and exactly eight characters after spaces, hyphens and
            // underscores are removed, so "1357-2468" qualifies and "1357-246" does not.
            return string.IsNullOrWhiteSpace(NewCongregationPINWarning) && NewCongregationPIN.Replace(" ", "").Replace("-", "").Replace("_", "").Length == 8;
        }

        /// <summary>
        /// Saves the normalized new PIN to both the app settings and the local settings, clears the
        /// reminder flag and the input, and updates the congregation record. Elders are emailed
        /// whenever sharing is on. If the connector is still connected, it then reconnects with the
        /// new PIN and flags all data.
        /// </summary>
        private async void ConfirmChangePINExecuteAsync()
        {
            CustomAreYouSure custWindow = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                _initialEnableOrUpdate = true;
                IsChangingPIN = false;

                JWSchedulerDataObject.CongregationApp.CongregationPIN = NewCongregationPIN.Replace(" ", "").Replace("-", "").Replace("_", "");
                JWSchedulerDataObject.Settings.CongregationPIN = NewCongregationPIN.Replace(" ", "").Replace("-", "").Replace("_", "");
                JWSchedulerDataObject.Settings.SeenCongregationPINMessage = false;
                // Clearing the input reruns the pattern check, and an empty PIN leaves the warning
                // empty.
                NewCongregationPIN = "";

                await JWSchedulerDataObject.AppConnector.CreateUpdateCongregation();

                if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                {
                    if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                    {
                        JWSchedulerDataObject.SharingConnector1.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.CongregationAppPINChanged}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                    }
                    else
                    {
                        JWSchedulerDataObject.SharingConnector.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.CongregationAppPINChanged}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                    }
                }
                // Unlike enable and region change, this path has no four-second Connecting hold.
                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                {
                    await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);
                    AddAllDataToSendToApp();
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AppSendAppDataMessageView appSendAppDataMessageView = new AppSendAppDataMessageView()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        appSendAppDataMessageView.ShowDialog();
                    }));
                }
                _initialEnableOrUpdate = false;

            }
        }

        public ICommand CancelChangePIN
        {
            get
            {
                return new RelayCommand(CancelChangePINExecute);
            }
        }

        private void CancelChangePINExecute()
        {
            // Clearing the input also clears any warning through the NewCongregationPIN setter.
            IsChangingPIN = false;
            NewCongregationPIN = "";
        }

        public ICommand SendAllAppDataNow
        {
            get
            {
                return new RelayCommand(SendAllAppDataNowExecute, CanSendAllAppDataNowExecute);
            }
        }

        private bool CanSendAllAppDataNowExecute()
        {
            return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Pushes the congregation record, then reconnects and flags all data if still connected.
        /// The elders email is sent whenever the record update left Connected, even if the
        /// reconnect did not.
        /// </summary>
        private async void SendAllAppDataNowExecute()
        {
            if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.CongregationPIN))
            {
                // A blank saved PIN is replaced by a generated one before the record is pushed.
                JWSchedulerDataObject.Settings.CongregationPIN = HelperMethods.GenerateCongregationPIN();
            }

            await JWSchedulerDataObject.AppConnector.CreateUpdateCongregation();

            if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
            {
                await ProcessConnect(JWSchedulerDataObject.Settings.CongregationPIN);

                if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
                {
                    AddAllDataToSendToApp();

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AppSendAppDataMessageView appSendAppDataMessageView = new AppSendAppDataMessageView()
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        appSendAppDataMessageView.ShowDialog();
                    }));
                }

                if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                {
                    if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                    {
                        JWSchedulerDataObject.SharingConnector1.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.Data} {JWSchedulerDataObject.CongregationLanguageUI.Updated}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                    }
                    else
                    {
                        JWSchedulerDataObject.SharingConnector.EmailAllElders($"{JWSchedulerDataObject.CongregationLanguageUI.NWPublisherApp} {JWSchedulerDataObject.CongregationLanguageUI.Data} {JWSchedulerDataObject.CongregationLanguageUI.Updated}", JWSchedulerDataObject.GetMyLogName(), "N/A");
                    }
                }
                _initialEnableOrUpdate = false;
            }

        }

        public ICommand DisableAppButton
        {
            get
            {
                return new RelayCommand(DisableAppButtonExecute, CanDisableAppButtonExecute);
            }
        }

        private bool CanDisableAppButtonExecute()
        {
            return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// DisableApp is called without awaiting, so the command returns before the delete
        /// completes.
        /// </summary>
        private void DisableAppButtonExecute()
        {
            CustomWarningSmallView custWindow = new CustomWarningSmallView(
                                JWSchedulerDataObject.ProgramUI.WarningAffectAllAppUsers,
                                JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow.ShowDialog();

            if (dialogResult.GetValueOrDefault())
            {
                DisableApp();
            }
        }

        public ICommand RefreshDataWaitingToReceive
        {
            get
            {
                return new RelayCommand(RefreshDataWaitingToReceiveExecute, CanRefreshDataWaitingToReceiveExecute);
            }
        }

        private bool CanRefreshDataWaitingToReceiveExecute()
        {
            // Needs a live connection and receive rights; the execute method checks both again
            // after its dialog.
            return JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.UserAccess.CanReceiveAppData;
        }

        /// <summary>
        /// When congregation sharing is on, the connector chosen by IsNewSharingServer must be
        /// Connected or Syncing; otherwise an error is shown and nothing is received. After
        /// confirmation, data is received on a worker thread with false, as in the initial pass.
        /// </summary>
        private async void RefreshDataWaitingToReceiveExecute()
        {
            if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
            {
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    if (JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connected && 
                        JWSchedulerDataObject.SharingConnector1.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Syncing)
                    {
                        CustomErrorSmallView custWindow = new CustomErrorSmallView("Congregation Sharing is Enabled by not Connected. Cannot Receive App Data.", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        custWindow.ShowDialog();
                        return;
                    }
                }
                else
                {
                    if (JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Connected && 
                        JWSchedulerDataObject.SharingConnector.SharingStatus != JW_Scheduler.UI_Objects.Enums.SharingStatusTypes.Syncing)
                    {
                        CustomErrorSmallView custWindow = new CustomErrorSmallView("Congregation Sharing is Enabled by not Connected. Cannot Receive App Data.", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        custWindow.ShowDialog();
                        return;
                    }
                }
            }

            CustomWarningSmallView custWindow2 = new CustomWarningSmallView(
                                JWSchedulerDataObject.ProgramUI.AreYouSure,
                                JWSchedulerDataObject.ProgramUI.AppDataAutomaticallyRefreshed)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = custWindow2.ShowDialog();

            // Status and rights are checked again because they can change while the modal dialog
            // is open.
            if (dialogResult.GetValueOrDefault() && JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected && JWSchedulerDataObject.UserAccess.CanReceiveAppData)
            {
                await Task.Run(() => JWSchedulerDataObject.AppConnector.ReceiveAppData(false));
            }
        }

        /// <summary>
        /// True while TestInternetConnectionExecute is running.
        /// </summary>
        private bool _testing = false;
        public bool Testing
        {
            get => _testing;
            set
            {
                if (_testing != value)
                {
                    _testing = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Each diagnostic result is null before its check has run, then true or false.
        /// </summary>
        private bool? _test1DNS = null;
        public bool? Test1DNS
        {
            get => _test1DNS;
            set
            {
                if (_test1DNS != value)
                {
                    _test1DNS = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test2DNS = null;
        public bool? Test2DNS
        {
            get => _test2DNS;
            set
            {
                if (_test2DNS != value)
                {
                    _test2DNS = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test3DNS = null;
        public bool? Test3DNS
        {
            get => _test3DNS;
            set
            {
                if (_test3DNS != value)
                {
                    _test3DNS = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test4DNS = null;
        public bool? Test4DNS
        {
            get => _test4DNS;
            set
            {
                if (_test4DNS != value)
                {
                    _test4DNS = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test1Connect = null;
        public bool? Test1Connect
        {
            get => _test1Connect;
            set
            {
                if (_test1Connect != value)
                {
                    _test1Connect = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test2Connect = null;
        public bool? Test2Connect
        {
            get => _test2Connect;
            set
            {
                if (_test2Connect != value)
                {
                    _test2Connect = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test3Connect = null;
        public bool? Test3Connect
        {
            get => _test3Connect;
            set
            {
                if (_test3Connect != value)
                {
                    _test3Connect = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool? _test4Connect = null;
        public bool? Test4Connect
        {
            get => _test4Connect;
            set
            {
                if (_test4Connect != value)
                {
                    _test4Connect = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ICommand ShowTestInternetConnection
        {
            get
            {
                return new RelayCommand(ShowTestInternetConnectionExecute);
            }
        }

        /// <summary>
        /// Resets every result to null and Testing to false before opening the modal test window,
        /// so results from an earlier run are not shown.
        /// </summary>
        private void ShowTestInternetConnectionExecute()
        {
            Test1DNS = null;
            Test2DNS = null;
            Test3DNS = null;
            Test4DNS = null;
            Test1Connect = null;
            Test2Connect = null;
            Test3Connect = null;
            Test4Connect = null;
            Testing = false;

            TestInternetConnectionView window = new TestInternetConnectionView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            window.ShowDialog();
        }
        public ICommand TestInternetConnection
        {
            get
            {
                return new RelayCommand(TestInternetConnectionExecute);
            }
        }

        /// <summary>
        /// Runs four DNS lookups and then four HTTP requests, one at a time, each on a worker
        /// thread. An exception in any step sets only that result to false, and the next step still
        /// runs. Results are set from the worker threads as each step finishes.
        /// </summary>
        private async void TestInternetConnectionExecute()
        {
            Test1DNS = null;
            Test2DNS = null;
            Test3DNS = null;
            Test4DNS = null;
            Test1Connect = null;
            Test2Connect = null;
            Test3Connect = null;
            Test4Connect = null;
            Testing = true;

            await Task.Run(() =>
            {
                try
                {
                    // GetHostEntry throws when the name cannot be resolved, so reaching the next
                    // line means the lookup succeeded.
                    System.Net.Dns.GetHostEntry("google.com");
                    Test1DNS = true;
                }
                catch (Exception)
                {
                    Test1DNS = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    // Builds the sharing region's function host from Settings.SharingServerRegion;
                    // if no region matches, the null access throws and the result is false.
                    System.Net.Dns.GetHostEntry((JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion).CloudFunction + ".cloudfunctions.net").TrimStart("https://".ToCharArray()));
                    Test2DNS = true;
                }
                catch (Exception)
                {
                    Test2DNS = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    System.Net.Dns.GetHostEntry("functions-main.example");
                    Test3DNS = true;
                }
                catch (Exception)
                {
                    Test3DNS = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    System.Net.Dns.GetHostEntry("functions-license.example");
                    Test4DNS = true;
                }
                catch (Exception)
                {
                    Test4DNS = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    // GetResponse throws for error status codes as well as network failures, so
                    // only a successful response counts. Each request waits at most 4000 ms and
                    // does not keep the connection open.
                    var req = (HttpWebRequest)WebRequest.Create("https://www.google.com");
                    req.KeepAlive = false;
                    req.Timeout = 4000;
                    using (var response = (HttpWebResponse)req.GetResponse())
                    {
                        Test1Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test1Connect = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    // Unlike the DNS check, falls back to the first sharing region when the
                    // configured one is not found.
                    var req = (HttpWebRequest)WebRequest.Create((JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion) ?? JWSchedulerDataObject.SharingRegions.FirstOrDefault()).CloudFunction + ".cloudfunctions.net/verifyClient3");
                    req.KeepAlive = false;
                    req.Timeout = 4000;
                    using (var response = (HttpWebResponse)req.GetResponse())
                    {
                        Test2Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test2Connect = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    var req = (HttpWebRequest)WebRequest.Create("https://functions-main.example/verifyDesktop1");
                    req.KeepAlive = false;
                    req.Timeout = 4000;
                    using (var response = (HttpWebResponse)req.GetResponse())
                    {
                        Test3Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test3Connect = false;
                }
            });
            await Task.Run(() =>
            {
                try
                {
                    // The request target comes from the Config object.
                    var req = (HttpWebRequest)WebRequest.Create(JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_GET_KEY_FUNCTION);
                    req.KeepAlive = false;
                    req.Timeout = 4000;
                    using (var response = (HttpWebResponse)req.GetResponse())
                    {
                        Test4Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test4Connect = false;
                }
            });

            // Cleared only after all eight checks have finished.
            Testing = false;
        }
    }
}
