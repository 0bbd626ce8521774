/*
 * Keeps the congregation, its app settings, its schedule and its territory in step with storage,
 * sharing and the app, one object each, held on the shared data object. Each follows one pattern:
 * Load reads it from the data folder or backup, or uses a new object, and attaches the change
 * handler. Update swaps in a replacement and moves the handler across. The handler restamps the
 * object with a UTC time number, and Delete resets it with timestamp 0. Every change marks that
 * object for saving and starts the save timer. Each object sets its own conditions for starting
 * the shared-data send timer and flagging Congregation.SendToApp.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Congregation

        /// <summary>
        /// Always ends with a usable congregation, because a null result from FileReader becomes a
        /// new Congregation. Returns (true, "") on success and (false, text with the exception) on
        /// failure. A failure to load the language texts is only logged, and the load still counts
        /// as a success.
        /// </summary>
        public (bool success, string message) LoadCongregation(bool restoreFromBackup)
        {
            try
            {
                Congregation = FileReader.LoadCongregation(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                if (Congregation == null)
                {
                    Congregation = new Congregation();
                }

                // From here on, any property change on the congregation runs CongregationChanged,
                // which restamps it and schedules sharing and saving.
                Congregation.PropertyChanged += _congregationChangedEventHandler;

                // The congregation's language texts (part titles, event names) load once its language is known
                var (uiLoaded, uiError) = LoadCongregationUI();
                if (!uiLoaded) LogWriter.WriteErrorLog(uiError);

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregation Error: " + ex);
            }
        }

        /// <summary>
        /// Replaces the congregation with one from an editor or from sharing. The handler is moved
        /// from the old object to the new one, so edits to the discarded object no longer restamp
        /// or save the data set. When fromSharing is true, the incoming Timestamp is kept and no
        /// send is started, so received data is not sent straight back out.
        /// </summary>
        public void UpdateCongregation(Congregation congregation, bool fromSharing)
        {
            if (Congregation != null)
            {
                Congregation.PropertyChanged -= _congregationChangedEventHandler;
            }

            // Read before the swap. If there was no previous congregation this is null, so any
            // non-null language code on the new one counts as a change and reloads the texts.
            string oldLanguageCode = Congregation?.LanguageCode;

            Congregation = congregation;
            Congregation.PropertyChanged += _congregationChangedEventHandler;

            if (!fromSharing)
            {
                // Formatting the UTC time as yyyyMMddHHmmss and parsing it as a long gives a
                // 14-digit number that sorts in time order: 10:05:07 on a given day gives a larger
                // number than 10:04:59 on that day. The same value goes on the data set and on the
                // object.
                DataTimestamps.CongregationTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                Congregation.Timestamp = DataTimestamps.CongregationTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            if (oldLanguageCode != Congregation.LanguageCode)
            {
                LoadCongregationUI();
            }

            // When the app is enabled, a replaced congregation is flagged for the app whatever
            // changed, unlike the handler, which flags only certain fields.
            if (CongregationApp.AppEnabled)
            {
                Congregation.SendToApp = true;
            }

            // Marks only the congregation for saving and starts the save timer.
            _savingCongregation = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(Congregation));
        }

        /// <summary>
        /// Runs on every property change of the current congregation. Each change restamps it and,
        /// with sharing on, starts the send timer. When the app is enabled, only the fields listed
        /// below set SendToApp, so edits to any other field are saved and shared but not flagged
        /// for the app.
        /// </summary>
        private void CongregationChanged(object sender, PropertyChangedEventArgs e)
        {
            DataTimestamps.CongregationTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            Congregation.Timestamp = DataTimestamps.CongregationTimestamp;

            // A new language needs its matching part titles and event names.
            if (e.PropertyName == nameof(Congregation.LanguageCode))
            {
                LoadCongregationUI();
            }

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                if (e.PropertyName == nameof(Congregation.Name) ||
                    e.PropertyName == nameof(Congregation.LanguageCode) ||
                    e.PropertyName == nameof(Congregation.TimeZone) ||
                    e.PropertyName == nameof(Congregation.MidweekMeetingDay) ||
                    e.PropertyName == nameof(Congregation.MidweekMeetingTime) ||
                    e.PropertyName == nameof(Congregation.WeekendMeetingDay) ||
                    e.PropertyName == nameof(Congregation.WeekendMeetingTime) ||
                    e.PropertyName == nameof(Congregation.NextYear) ||
                    e.PropertyName == nameof(Congregation.MidweekMeetingDayNextYear) ||
                    e.PropertyName == nameof(Congregation.MidweekMeetingTimeNextYear) ||
                    e.PropertyName == nameof(Congregation.WeekendMeetingDayNextYear) ||
                    e.PropertyName == nameof(Congregation.WeekendMeetingTimeNextYear) ||
                    e.PropertyName == nameof(Congregation.OnlineMeetingsSoftware) ||
                    e.PropertyName == nameof(Congregation.OnlineMeetingID) ||
                    e.PropertyName == nameof(Congregation.OnlineMeetingPassword) ||
                    e.PropertyName == nameof(Congregation.OnlineMeetingLink) ||
                    e.PropertyName == nameof(Congregation.DialInNumber) ||
                    e.PropertyName == nameof(Congregation.KingdomHallAddress))
                {
                    Congregation.SendToApp = true;
                }
            }

            _savingCongregation = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Resets to an empty congregation rather than null, so code that reads Congregation or its
        /// sharing flag keeps working. The timestamp drops to 0, below any clock stamp. Unlike
        /// Update, it starts no shared-data send and does not flag the app.
        /// </summary>
        public void DeleteCongregation()
        {
            if (Congregation != null)
            {
                Congregation.PropertyChanged -= _congregationChangedEventHandler;
            }

            Congregation = new Congregation();
            Congregation.PropertyChanged += _congregationChangedEventHandler;
            DataTimestamps.CongregationTimestamp = 0;

            _savingCongregation = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// English name of the congregation's country (from its country code), for the diagnostics report.
        /// </summary>
        public string GetCongregationCountryEnglish
        {
            get
            {
                // Returns empty when there is no congregation or the country code is blank.
                if (Congregation == null || string.IsNullOrWhiteSpace(Congregation.CountryCode))
                {
                    return "";
                }

                // Looks up the English name in UI.CountriesEnglish. If the table is missing or has
                // no entry for the code, the raw country code is returned.
                if (UI?.CountriesEnglish != null && UI.CountriesEnglish.TryGetValue(Congregation.CountryCode, out string countryName))
                {
                    return countryName;
                }

                return Congregation.CountryCode;
            }
        }

        #endregion

        #region Congregation App

        public CongregationApp CongregationApp
        {
            get => _congregationApp;
            set
            {
                if (_congregationApp != value)
                {
                    _congregationApp = value;
                    RaisePropertyChanged(nameof(CongregationApp));
                }
            }
        }

        /// <summary>
        /// Follows the congregation load: a null result from FileReader becomes a new
        /// CongregationApp, the handler is attached, and errors come back as (false, message)
        /// rather than being thrown.
        /// </summary>
        public (bool success, string message) LoadCongregationApp(bool restoreFromBackup)
        {
            try
            {
                CongregationApp = FileReader.LoadCongregationApp(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                if (CongregationApp == null)
                {
                    CongregationApp = new CongregationApp();
                }

                CongregationApp.PropertyChanged += _congregationAppChangedEventHandler;

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationApp Error: " + ex);
            }
        }

        /// <summary>
        /// Swaps in new app settings. Congregation must already be set, because its sharing flag
        /// and SendToApp are used here.
        /// </summary>
        public void UpdateCongregationApp(CongregationApp congregationApp, bool fromSharing)
        {
            if (CongregationApp != null)
            {
                CongregationApp.PropertyChanged -= _congregationAppChangedEventHandler;
            }

            CongregationApp = congregationApp;
            CongregationApp.PropertyChanged += _congregationAppChangedEventHandler;

            if (!fromSharing)
            {
                DataTimestamps.CongregationAppTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                CongregationApp.Timestamp = DataTimestamps.CongregationAppTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // The app settings travel with the congregation data, so the congregation is flagged
            // rather than this object.
            if (CongregationApp.AppEnabled)
            {
                Congregation.SendToApp = true;
            }

            _savingCongregationApp = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationApp));
            // Raised by name so bindings to CanDisableApp re-read it after the settings change.
            RaisePropertyChanged("CanDisableApp");
        }

        /// <summary>
        /// Every change to the app settings restamps them and, with the app enabled, flags the
        /// congregation.
        /// </summary>
        private void CongregationAppChanged(object sender, PropertyChangedEventArgs e)
        {
            DataTimestamps.CongregationAppTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            CongregationApp.Timestamp = DataTimestamps.CongregationAppTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                // The app reads its settings with the congregation data
                Congregation.SendToApp = true;

                // Only reached while the app is enabled, so turning the app on, and not turning it
                // off, also queues the publishers for it.
                if (e.PropertyName == nameof(CongregationApp.AppEnabled))
                {
                    PublishersSendToApp = true;
                }
            }

            _savingCongregationApp = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationApp));
        }

        public void DeleteCongregationApp()
        {
            if (CongregationApp != null)
            {
                CongregationApp.PropertyChanged -= _congregationAppChangedEventHandler;
            }

            CongregationApp = new CongregationApp();
            CongregationApp.PropertyChanged += _congregationAppChangedEventHandler;
            // Timestamp 0 sits below any clock stamp. As with the other deletes, no send is
            // started and nothing is flagged for the app.
            DataTimestamps.CongregationAppTimestamp = 0;

            _savingCongregationApp = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Congregation Schedule

        public CongregationSchedule CongregationSchedule
        {
            get => _congregationSchedule;
            set
            {
                if (_congregationSchedule != value)
                {
                    _congregationSchedule = value;
                    RaisePropertyChanged(nameof(CongregationSchedule));
                }
            }
        }

        public (bool success, string message) LoadCongregationSchedule(bool restoreFromBackup)
        {
            try
            {
                // Loads with the same fallback to a new object and the same error handling as the
                // other loads.
                CongregationSchedule = FileReader.LoadCongregationSchedule(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                if (CongregationSchedule == null)
                {
                    CongregationSchedule = new CongregationSchedule();
                }

                CongregationSchedule.PropertyChanged += _congregationScheduleChangedEventHandler;

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationSchedule Error: " + ex);
            }
        }

        /// <summary>
        /// Swaps in a schedule. With the app enabled, the congregation is flagged whatever changed,
        /// and Congregation must already be set.
        /// </summary>
        public void UpdateCongregationSchedule(CongregationSchedule congregationSchedule, bool fromSharing)
        {
            if (CongregationSchedule != null)
            {
                CongregationSchedule.PropertyChanged -= _congregationScheduleChangedEventHandler;
            }

            CongregationSchedule = congregationSchedule;
            CongregationSchedule.PropertyChanged += _congregationScheduleChangedEventHandler;

            if (!fromSharing)
            {
                DataTimestamps.CongregationScheduleTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                CongregationSchedule.Timestamp = DataTimestamps.CongregationScheduleTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            if (CongregationApp.AppEnabled)
            {
                Congregation.SendToApp = true;
            }

            _savingCongregationSchedule = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationSchedule));
            // Bindings to the circuit list re-read it after a swap.
            RaisePropertyChanged(nameof(CircuitsList));
        }

        private void CongregationScheduleChanged(object sender, PropertyChangedEventArgs e)
        {
            DataTimestamps.CongregationScheduleTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            CongregationSchedule.Timestamp = DataTimestamps.CongregationScheduleTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            if (CongregationApp.AppEnabled)
            {
                // Duty names, cleaning and garden care types are shown on the schedules in the app
                Congregation.SendToApp = true;
            }

            // The three circuit lists are raised only when CircuitID changes; other schedule edits
            // leave their bindings alone.
            if (e.PropertyName == nameof(CongregationSchedule.CircuitID))
            {
                RaisePropertyChanged(nameof(CircuitsList));
                RaisePropertyChanged(nameof(CircuitsListWithNone));
                RaisePropertyChanged(nameof(CircuitsListWithAll));
            }

            _savingCongregationSchedule = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationSchedule));
        }

        public void DeleteCongregationSchedule()
        {
            if (CongregationSchedule != null)
            {
                CongregationSchedule.PropertyChanged -= _congregationScheduleChangedEventHandler;
            }

            CongregationSchedule = new CongregationSchedule();
            CongregationSchedule.PropertyChanged += _congregationScheduleChangedEventHandler;
            // Resets to an empty schedule with timestamp 0, without starting a send or flagging
            // the app.
            DataTimestamps.CongregationScheduleTimestamp = 0;

            _savingCongregationSchedule = true;
            StartResetSaveTimer();
        }

        #endregion

        #region Congregation Territory

        public CongregationTerritory CongregationTerritory
        {
            get => _congregationTerritory;
            set
            {
                if (_congregationTerritory != value)
                {
                    _congregationTerritory = value;
                    RaisePropertyChanged(nameof(CongregationTerritory));
                }
            }
        }

        public (bool success, string message) LoadCongregationTerritory(bool restoreFromBackup)
        {
            try
            {
                // Loads with the same fallback to a new object and the same error handling as the
                // other loads.
                CongregationTerritory = FileReader.LoadCongregationTerritory(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
                if (CongregationTerritory == null)
                {
                    CongregationTerritory = new CongregationTerritory();
                }

                CongregationTerritory.PropertyChanged += _congregationTerritoryChangedEventHandler;

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationTerritory Error: " + ex);
            }
        }

        public void UpdateCongregationTerritory(CongregationTerritory congregationTerritory, bool fromSharing)
        {
            if (CongregationTerritory != null)
            {
                CongregationTerritory.PropertyChanged -= _congregationTerritoryChangedEventHandler;
            }

            CongregationTerritory = congregationTerritory;
            CongregationTerritory.PropertyChanged += _congregationTerritoryChangedEventHandler;

            if (!fromSharing)
            {
                DataTimestamps.CongregationTerritoryTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                CongregationTerritory.Timestamp = DataTimestamps.CongregationTerritoryTimestamp;

                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                }
            }

            // Territory changes reach the app only while it is enabled and set to show
            // territories. Otherwise they are saved and shared only.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                Congregation.SendToApp = true;
            }

            _savingCongregationTerritory = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationTerritory));
        }

        private void CongregationTerritoryChanged(object sender, PropertyChangedEventArgs e)
        {
            DataTimestamps.CongregationTerritoryTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            CongregationTerritory.Timestamp = DataTimestamps.CongregationTerritoryTimestamp;

            if (Congregation.CongregationSharingEnabled)
            {
                StartSendSharedDataTimer();
            }

            // Follows the same app rule as the update, so territory edits are not flagged while
            // territories are hidden in the app.
            if (CongregationApp.AppEnabled && CongregationApp.AppShowTerritories)
            {
                Congregation.SendToApp = true;
            }

            _savingCongregationTerritory = true;
            StartResetSaveTimer();
            RaisePropertyChanged(nameof(CongregationTerritory));
        }

        public void DeleteCongregationTerritory()
        {
            if (CongregationTerritory != null)
            {
                CongregationTerritory.PropertyChanged -= _congregationTerritoryChangedEventHandler;
            }

            // Resets to an empty territory with timestamp 0. No send is started and the app is not
            // flagged.
            CongregationTerritory = new CongregationTerritory();
            CongregationTerritory.PropertyChanged += _congregationTerritoryChangedEventHandler;
            DataTimestamps.CongregationTerritoryTimestamp = 0;

            _savingCongregationTerritory = true;
            StartResetSaveTimer();
        }

        #endregion
    }
}
