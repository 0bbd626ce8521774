#pragma warning disable 1591

using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Methods

        #region Startup

        /// <summary>
        /// Runs every loader in a fixed order and returns a tuple of success, log and errors. Every
        /// loader except the last gets the restoreFromBackup flag. Each step either appends an OK
        /// line to the log or returns at once with success false. When it fails, the log so far is
        /// returned and errors holds the failing step's header plus the loader's own message. On
        /// full success it returns true, the complete log and an empty errors string.
        /// </summary>
        public (bool success, string log, string errors) LoadMyData(Stopwatch stopwatch, bool restoreFromBackup)
        {
            // The header line is not indented, while each step line below is indented by two
            // spaces, so the log reads as one call with nested steps. Every timestamp reads the
            // same running stopwatch, so the times add up from the start rather than restarting
            // for each step.
            string log = stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": LoadMyData()" + Environment.NewLine;
            var (success, result) = LoadCongregation(restoreFromBackup);
            // The failing step gets no OK line, so the last line in the returned log names the
            // step before the one that failed. The cause is only in the errors string, which
            // starts with this step's header and then a line break before the loader's message.
            if (!success) { return (success, log, "Load Congregation ERROR!" + Environment.NewLine + result); }

            // The time on each OK line is the total elapsed when that step ended. One step's
            // duration is the gap between two lines in a row: if Load Congregation OK shows 1.20 s
            // and the next line shows 1.45 s, the app settings load took about 0.25 s.
            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation OK!" + Environment.NewLine;
            (success, result) = LoadCongregationApp(restoreFromBackup);
            // The same pattern repeats for each loader below: call it, return right away on
            // failure, or add a timestamped OK line and go on. Steps run strictly one after
            // another, so a later loader starts only after all earlier ones have returned true.
            if (!success) { return (success, log, "Load Congregation app Settings ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation app Settings OK!" + Environment.NewLine;
            (success, result) = LoadCongregationSchedule(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Schedule Settings ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Schedule Settings OK!" + Environment.NewLine;
            (success, result) = LoadCongregationTerritory(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Territory Settings ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Territory Settings OK!" + Environment.NewLine;
            (success, result) = LoadCongregationAnnouncements(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Announcements ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Announcements OK!" + Environment.NewLine;
            (success, result) = LoadCongregationDocuments(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Documents ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Documents OK!" + Environment.NewLine;
            (success, result) = LoadCongregationEvents(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Events ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Events OK!" + Environment.NewLine;
            (success, result) = LoadCongregationFieldServiceReports(restoreFromBackup);
            if (!success) { return (success, log, "Load Congregation Field Service Reports ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Field Service Reports OK!" + Environment.NewLine;
            (success, result) = LoadFieldServiceGroups(restoreFromBackup);
            if (!success) { return (success, log, "Load Field Service Groups ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Field Service Groups OK!" + Environment.NewLine;
            (success, result) = LoadOtherGroups(restoreFromBackup);
            if (!success) { return (success, log, "Load Other Groups ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Other Groups OK!" + Environment.NewLine;
            (success, result) = LoadCircuits(restoreFromBackup);
            if (!success) { return (success, log, "Load Circuits ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Circuits OK!" + Environment.NewLine;
            (success, result) = LoadPublicSpeakerCongregations(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Speaker Congregations ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Speaker Congregations OK!" + Environment.NewLine;
            (success, result) = LoadPublicSpeakers(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Speakers ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Speakers OK!" + Environment.NewLine;
            (success, result) = LoadPublicSpeakerRequests(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Speaker Requests ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Speaker Requests OK!" + Environment.NewLine;
            (success, result) = LoadFamilies(restoreFromBackup);
            if (!success) { return (success, log, "Load Families ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Families OK!" + Environment.NewLine;
            (success, result) = LoadMeetingAttendanceRecords(restoreFromBackup);
            if (!success) { return (success, log, "Load Meeting Attendance Records ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Meeting Attendance Records OK!" + Environment.NewLine;
            (success, result) = LoadLiteratureItems(restoreFromBackup);
            if (!success) { return (success, log, "Load Literature Items ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Literature Items OK!" + Environment.NewLine;
            (success, result) = LoadLiteratureRequests(restoreFromBackup);
            if (!success) { return (success, log, "Load Literature Requests ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Literature Requests OK!" + Environment.NewLine;
            (success, result) = LoadPersons(restoreFromBackup);
            // LoadPersons comes after families, reports, literature, groups and speakers in this
            // order. Any change to the order changes which collections are already filled when
            // each later loader runs.
            if (!success) { return (success, log, "Load Persons ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Persons OK!" + Environment.NewLine;
            (success, result) = LoadUnavailablePeriods(restoreFromBackup);
            if (!success) { return (success, log, "Load Unavailable Periods ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Unavailable Periods OK!" + Environment.NewLine;
            (success, result) = LoadEmergencyContacts(restoreFromBackup);
            if (!success) { return (success, log, "Load Emergency Contacts ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Emergency Contacts OK!" + Environment.NewLine;
            (success, result) = LoadPublisherReports(restoreFromBackup);
            if (!success) { return (success, log, "Load Publisher Reports ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Publisher Reports OK!" + Environment.NewLine;
            (success, result) = LoadCLMSchedules(restoreFromBackup);
            if (!success) { return (success, log, "Load CLM Schedules ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load CLM Schedules OK!" + Environment.NewLine;
            (success, result) = LoadCLMAssignments(restoreFromBackup);
            if (!success) { return (success, log, "Load CLM Assignments ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load CLM Assignments OK!" + Environment.NewLine;
            (success, result) = LoadLocalNeeds(restoreFromBackup);
            if (!success) { return (success, log, "Load Local Needs ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Local Needs OK!" + Environment.NewLine;
            (success, result) = LoadWeekendMeetingSchedules(restoreFromBackup);
            if (!success) { return (success, log, "Load Weekend Meeting Schedules ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Weekend Meeting Schedules OK!" + Environment.NewLine;
            (success, result) = LoadAssignments(restoreFromBackup);
            if (!success) { return (success, log, "Load Assignments ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Assignments OK!" + Environment.NewLine;
            (success, result) = LoadFieldServiceLocations(restoreFromBackup);
            if (!success) { return (success, log, "Load Field Service Locations ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Field Service Locations OK!" + Environment.NewLine;
            (success, result) = LoadFieldServiceMeetings(restoreFromBackup);
            if (!success) { return (success, log, "Load Field Service Meetings ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Field Service Meetings OK!" + Environment.NewLine;
            (success, result) = LoadFieldServiceTemplates(restoreFromBackup);
            if (!success) { return (success, log, "Load Field Service Templates ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Field Service Templates OK!" + Environment.NewLine;
            (success, result) = LoadPublicWitnessingLocations(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Witnessing Locations ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Witnessing Locations OK!" + Environment.NewLine;
            (success, result) = LoadPublicWitnessingReservations(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Witnessing Reservations ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Witnessing Reservations OK!" + Environment.NewLine;
            (success, result) = LoadPublicWitnessingTemplates(restoreFromBackup);
            if (!success) { return (success, log, "Load Public Witnessing Templates ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Witnessing Templates OK!" + Environment.NewLine;
            (success, result) = LoadDuties(restoreFromBackup);
            if (!success) { return (success, log, "Load Duties ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Duties OK!" + Environment.NewLine;
            (success, result) = LoadMaintenanceTaskCategories(restoreFromBackup);
            if (!success) { return (success, log, "Load Maintenance Task Categories ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Maintenance Task Categories OK!" + Environment.NewLine;
            (success, result) = LoadMaintenanceTasks(restoreFromBackup);
            if (!success) { return (success, log, "Load Maintenance Tasks ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Maintenance Tasks OK!" + Environment.NewLine;
            (success, result) = LoadCOVisitActivities(restoreFromBackup);
            if (!success) { return (success, log, "Load CO Visit Activities ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load CO Visit Activities OK!" + Environment.NewLine;
            (success, result) = LoadTerritories(restoreFromBackup);
            if (!success) { return (success, log, "Load Territories ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territories OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryAddresses(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Addresses ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Addresses OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryAddressApartments(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Address Apartments ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Address Apartments OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryAssignments(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Assignments ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Assignments OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryCampaigns(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Campaigns ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Campaigns OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryCategories(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Categories ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Categories OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryAreas(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Areas ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Areas OK!" + Environment.NewLine;
            (success, result) = LoadTerritoryLabels(restoreFromBackup);
            if (!success) { return (success, log, "Load Territory Labels ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Territory Labels OK!" + Environment.NewLine;
            (success, result) = LoadEmailTemplates(restoreFromBackup);
            if (!success) { return (success, log, "Load Email Templates ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Email Templates OK!" + Environment.NewLine;
            (success, result) = LoadTasksUser(restoreFromBackup);
            // The text for this step says Custom Tasks while the method is LoadTasksUser. Someone
            // searching the log by method name will not find it under that name.
            if (!success) { return (success, log, "Load Custom Tasks ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Custom Tasks OK!" + Environment.NewLine;
            (success, result) = LoadTasksAutomatic(restoreFromBackup);
            // The error text here says Tasks Automatic, but the OK line after it says Automatic
            // Tasks. Text matching on these messages has to allow for both wordings.
            if (!success) { return (success, log, "Load Tasks Automatic ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Automatic Tasks OK!" + Environment.NewLine;
            (success, result) = LoadDevices(restoreFromBackup);
            if (!success) { return (success, log, "Load Devices ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Devices OK!" + Environment.NewLine;
            (success, result) = LoadMapsToDelete(restoreFromBackup);
            if (!success) { return (success, log, "Load Maps to Delete ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Maps to Delete OK!" + Environment.NewLine;
            (success, result) = LoadDataTimestamps();
            if (!success) { return (success, log, "Load Last Updated Records ERROR!" + Environment.NewLine + result); }

            log += "  " + stopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Last Updated Records OK!" + Environment.NewLine;
            // Clearing the temp folder is started on a thread-pool task and not awaited.
            // LoadMyData returns without waiting for it, and any exception it throws is not seen
            // by this method.
            Task.Run(() => FileWriter.ClearTempFolder(true));
            // Success always comes back with an empty errors string. Callers can test either the
            // flag or whether errors is empty.
            return (true, log, "");
        }

        /// <summary>
        /// Progress value for the waiting display, kept in _waitingProgressPercent. The setter
        /// skips the update when the new value equals the old one, so setting the same number again
        /// raises no notification.
        /// </summary>
        public double WaitingProgressPercent
        {
            get => _waitingProgressPercent;
            set
            {
                if (_waitingProgressPercent != value)
                {
                    _waitingProgressPercent = value;
                    RaisePropertyChanged(nameof(WaitingProgressPercent));
                    // ShowWaitingProgressPercent is computed and has no setter of its own.
                    // Bindings to it refresh only because this setter also raises a notification
                    // for it.
                    RaisePropertyChanged(nameof(ShowWaitingProgressPercent));
                }
            }
        }

        /// <summary>
        /// True only for values above zero. A value of 0 or below hides the progress display, and
        /// 0.5 shows it.
        /// </summary>
        public bool ShowWaitingProgressPercent => WaitingProgressPercent > 0;

        /// <summary>
        /// Main line of the sharing or sync progress text. String inequality compares by value, so
        /// assigning the same text again raises nothing.
        /// </summary>
        public string SharingSyncProgressTextMain
        {
            get => _sharingSyncProgressTextMain;
            set
            {
                if (_sharingSyncProgressTextMain != value)
                {
                    _sharingSyncProgressTextMain = value;
                    RaisePropertyChanged(nameof(SharingSyncProgressTextMain));
                }
            }
        }

        /// <summary>
        /// Secondary line of the sharing or sync progress text. It uses the same
        /// compare-then-notify pattern as the main line.
        /// </summary>
        public string SharingSyncProgressTextSecondary
        {
            get => _sharingSyncProgressTextSecondary;
            set
            {
                if (_sharingSyncProgressTextSecondary != value)
                {
                    _sharingSyncProgressTextSecondary = value;
                    RaisePropertyChanged(nameof(SharingSyncProgressTextSecondary));
                }
            }
        }

        /// <summary>
        /// The setter compares by reference. A different Config instance with identical contents
        /// still raises Config changed, while assigning the same instance does nothing.
        /// </summary>
        public Config Config
        {
            get => _config;
            set
            {
                if (!ReferenceEquals(_config, value))
                {
                    _config = value;
                    RaisePropertyChanged(nameof(Config));
                }
            }
        }

        /// <summary>
        /// The result from FileReader goes through the Config property, so bindings are told about
        /// the new value even when it is null. A null result is the only failure case, and it
        /// returns a fixed error message.
        /// </summary>
        public (bool success, string error) LoadConfig()
        {
            Config = FileReader.LoadConfig();
            if (Config == null)
            {
                return (false, "LoadConfig failed!");
            }
            return (true, "");
        }

        /// <summary>
        /// Settings uses the same reference check as Config. Replacing the object notifies
        /// bindings, but changes to its inner properties are reported by the object itself, not
        /// here.
        /// </summary>
        public Settings Settings
        {
            get => _settings;
            set
            {
                if (!ReferenceEquals(_settings, value))
                {
                    _settings = value;
                    RaisePropertyChanged(nameof(Settings));
                }
            }
        }

        /// <summary>
        /// Loads program settings, then hooks the change handler and fixes out-of-range values. It
        /// returns false only when the reader gives back null.
        /// </summary>
        public (bool success, string error) LoadSettings()
        {
            //Load program settings
            Settings = FileReader.LoadSettings();
            // On failure PasswordValid is set to true before returning, so a settings file that
            // cannot load leaves the password check passed. The handler is not attached in this
            // case.
            if (Settings == null) { PasswordValid = true; return (false, $"{nameof(LoadSettings)} failed!"); }
            // The handler is attached before the fixes below. If the Settings setters raise
            // PropertyChanged, each fix that changes a value also reaches this handler.
            Settings.PropertyChanged += _settingsChangedEventHandler;
            // A window last closed while minimized is set back to Normal. Otherwise the next start
            // would reopen it minimized.
            if (Settings.LastWindowState == WindowState.Minimized) Settings.LastWindowState = WindowState.Normal;
            // With password protection off, PasswordValid becomes true right away. With it on,
            // PasswordValid is left as it was.
            if (!Settings.PasswordProtectProgram) PasswordValid = true;
            // An empty or whitespace-only GUID gets a new random one. It is stored in Settings, so
            // later loads keep the same value.
            if (string.IsNullOrWhiteSpace(Settings.GUID)) Settings.GUID = Guid.NewGuid().ToString();
            // A value equal to default(DateTime), which is DateTime.MinValue, is replaced with the
            // current UTC time. This makes the backup reminder count from now instead of from the
            // earliest possible date.
            if (Settings.LastBackupReminder == default) Settings.LastBackupReminder = DateTime.UtcNow;//make sure it has a valid DateTime
            // Any format shorter than ten characters is replaced with yyyy/MM/dd, which is exactly
            // ten characters long. For example, MM/dd/yy (8 characters) is replaced, while
            // dd.MM.yyyy (10 characters) is kept.
            if (Settings.ShortDateFormat.Length < 10) Settings.ShortDateFormat = "yyyy/MM/dd";
            return (true, "");
        }

        /// <summary>
        /// Handles property changes on Settings. A change to ProgramLanguageCode reloads the
        /// program UI and the version information so they appear in the new language. Every change
        /// of any property, including the language one, then sets _savingSettings and calls
        /// StartResetSaveTimer. Quick successive changes therefore each call that method again.
        /// </summary>
        private void SettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.ProgramLanguageCode))
            {
                LoadProgramUI();
                LoadVersionInformation();
            }
            // The flag is set before the timer call for every property name, not just the language
            // one.
            _savingSettings = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Congregation is filled in by the first step of LoadMyData. Like the other object
        /// properties it notifies only when a different instance is assigned.
        /// </summary>
        public Congregation Congregation
        {
            get => _congregation;
            set
            {
                if (!ReferenceEquals(_congregation, value))
                {
                    _congregation = value;
                    RaisePropertyChanged(nameof(Congregation));
                }
            }
        }

        #endregion Startup

        #endregion Methods
    }
}

#pragma warning restore 1591
