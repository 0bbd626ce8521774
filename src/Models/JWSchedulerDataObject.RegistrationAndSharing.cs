/*
 * Holds the version notes, user access, licence, data timestamp and congregation sharing state of
 * this partial data object, and exposes that state as bindable properties. The Load methods read
 * from FileReader or the licence server and report problems as a (success, message) tuple instead
 * of throwing. Several of them read Congregation or Settings, so those must be loaded first. They
 * also subscribe change handlers, so that edits to UserAccess or DataTimestamps set a saving flag
 * and call StartResetSaveTimer. The registration display properties are computed from
 * RegistrationKey, Congregation and the current time, so setters and UpdateRegistration raise
 * their change notices by name. Shared person edits are routed to SharingConnector1 or
 * SharingConnector by Settings.IsNewSharingServer and then queued for a delayed send.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Win32;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using static JW_Scheduler.DataConnection.LogWriter;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {

        #region Version Information

        public string OnlineMinorVersionReleaseNotesLanguage
        {
            get { return _onlineMinorVersionReleaseNotesLanguage; }
            set
            {
                if (_onlineMinorVersionReleaseNotesLanguage != value)
                {
                    _onlineMinorVersionReleaseNotesLanguage = value;
                    // MinorVersionReleaseNotes has no backing field and reads this value when
                    // English is not selected, so its binding must be told to refresh as well.
                    RaisePropertyChanged("OnlineMinorVersionReleaseNotesLanguage");
                    RaisePropertyChanged("MinorVersionReleaseNotes");
                }
            }
        }
        public string VersionReleaseNotes
        {
            get
            {
                // English mode prefers the online notes for the new version and falls back to the
                // notes installed with the program when the online text is empty or whitespace.
                if (VersionInformationEnglishSelected)
                {
                    if (string.IsNullOrWhiteSpace(OnlineNewVersionReleaseNotesEnglish))
                        return ExistingVersionReleaseNotesEnglish;
                    else
                        return OnlineNewVersionReleaseNotesEnglish;
                }
                else
                {
                    // Non-English mode falls back in this order: online notes in the program
                    // language, online English notes, installed notes in the program language,
                    // then installed English notes. For example, with no online notes and no
                    // installed translation, this returns ExistingVersionReleaseNotesEnglish.
                    if (!string.IsNullOrWhiteSpace(OnlineNewVersionReleaseNotesLanguage))
                        return OnlineNewVersionReleaseNotesLanguage;
                    else if (!string.IsNullOrWhiteSpace(OnlineNewVersionReleaseNotesEnglish))
                        return OnlineNewVersionReleaseNotesEnglish;
                    else if (!string.IsNullOrWhiteSpace(ExistingVersionReleaseNotesLanguage))
                        return ExistingVersionReleaseNotesLanguage;
                    else
                        return ExistingVersionReleaseNotesEnglish;
                }
            }
        }
        public string MinorVersionReleaseNotes
        {
            get
            {
                // Unlike VersionReleaseNotes, this has no fallback to other text, so a missing
                // translation shows whatever the language property holds.
                if (VersionInformationEnglishSelected)
                    return OnlineMinorVersionReleaseNotesEnglish;
                else
                    return OnlineMinorVersionReleaseNotesLanguage;
            }
        }

        public bool ProgramUpdateAvailable
        {
            get { return _programUpdateAvailable; }
            set
            {
                if (_programUpdateAvailable != value)
                {
                    _programUpdateAvailable = value;
                    RaisePropertyChanged("ProgramUpdateAvailable");
                    // AnyUpdateAvailable is computed from the three update flags, so each flag's
                    // setter also raises a notice for it.
                    RaisePropertyChanged("AnyUpdateAvailable");
                }
            }
        }
        /// <summary>
        /// The backing field here is _buildUpdateAvailable, not a field named after this property.
        /// </summary>
        public bool MinorUpdateAvailable
        {
            get { return _buildUpdateAvailable; }
            set
            {
                if (_buildUpdateAvailable != value)
                {
                    _buildUpdateAvailable = value;
                    RaisePropertyChanged("MinorUpdateAvailable");
                    RaisePropertyChanged("AnyUpdateAvailable");
                }
            }
        }
        public bool BetaUpdateAvailable
        {
            get { return _betaUpdateAvailable; }
            set
            {
                if (_betaUpdateAvailable != value)
                {
                    _betaUpdateAvailable = value;
                    RaisePropertyChanged("BetaUpdateAvailable");
                    RaisePropertyChanged("AnyUpdateAvailable");
                }
            }
        }
        /// <summary>
        /// This is true when at least one of the major, minor or beta flags is set. It has no
        /// setter and relies on those three setters for its change notices.
        /// </summary>
        public bool AnyUpdateAvailable
        {
            get { return ProgramUpdateAvailable || MinorUpdateAvailable || BetaUpdateAvailable; }
        }

        public string OnlineNewMajorUpdateNumber
        {
            get { return _onlineNewMajorUpdateNumber; }
            set
            {
                if (_onlineNewMajorUpdateNumber != value)
                {
                    _onlineNewMajorUpdateNumber = value;
                    RaisePropertyChanged("OnlineNewMajorUpdateNumber");
                }
            }
        }

        public string OnlineNewMinorUpdateNumber
        {
            get { return _onlineNewMinorUpdateNumber; }
            set
            {
                if (_onlineNewMinorUpdateNumber != value)
                {
                    _onlineNewMinorUpdateNumber = value;
                    RaisePropertyChanged("OnlineNewMinorUpdateNumber");
                }
            }
        }

        /// <summary>
        /// Loads the overview and release notes installed with the program, both for the code "E"
        /// (used for the English properties) and for the configured program language.
        /// VersionReleaseNotes uses these as its fallbacks.
        /// </summary>
        public (bool success, string message) LoadVersionInformation()
        {
            try
            {
                ExistingVersionOverviewEnglish = FileReader.LoadVersionOverview("E");
                ExistingVersionOverviewLanguage = FileReader.LoadVersionOverview(Settings.ProgramLanguageCode);
                ExistingVersionReleaseNotesEnglish = FileReader.LoadVersionReleaseNotes("E");
                ExistingVersionReleaseNotesLanguage = FileReader.LoadVersionReleaseNotes(Settings.ProgramLanguageCode);

                return (true, "");
            }
            catch (Exception ex)
            {
                // The whole exception, including its stack trace, goes into the message.
                // Properties assigned before the failure keep their new values.
                return (false, "LoadVersionInformation Error: " + ex);
            }
        }
        #endregion

        #region User Access
        public bool IsBetaVersion
        {
            get { return ProgramConstants.IS_BETA; }
        }
        public UserAccess UserAccess
        {
            get { return _userAccess; }
            set
            {
                if (_userAccess != value)
                {
                    _userAccess = value;
                    RaisePropertyChanged("UserAccess");
                }
            }
        }
        /// <summary>
        /// Reads the saved access settings from the data folder, or from its backup when
        /// restoreFromBackup is true. It reads Congregation without a null check, so the
        /// congregation must already be loaded.
        /// </summary>
        public (bool success, string message) LoadUserAccess(bool restoreFromBackup)
        {
            try
            {
                UserAccess = FileReader.LoadUserAccess(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);

                // Access locks only apply while congregation sharing is on and the data is not a
                // circuit overseer export. In either of those other cases everything is unlocked.
                // UnlockAll is only called when something is still locked.
                if (!Congregation.CongregationSharingEnabled && !UserAccess.IsAllUnlocked)
                {
                    UserAccess.UnlockAll();
                }
                else if (Congregation.ExportedForCO && !UserAccess.IsAllUnlocked)
                {
                    UserAccess.UnlockAll();
                }

                // Subscribing after the assignment ties the handler to the object just loaded, so
                // later edits to it trigger a save.
                UserAccess.PropertyChanged += _userAccessChangedEventHandler;

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadUserAccess Error: " + ex);
            }
        }
        /// <summary>
        /// Swaps in an access object that came from elsewhere, for example through sharing. It
        /// subscribes to the new object, marks user access for saving straight away, and refreshes
        /// the two permissions that depend on it.
        /// </summary>
        public void UpdateUserAccess(UserAccess userAccess)
        {
            UserAccess = userAccess;
            UserAccess.PropertyChanged += _userAccessChangedEventHandler;

            _savingUserAccess = true;
            StartResetSaveTimer();

            RaisePropertyChanged("CanRemoveCongregationFromSharing");
            RaisePropertyChanged("CanDisableApp");
        }
        /// <summary>
        /// Runs whenever any property of the current UserAccess changes. It flags user access for
        /// saving and restarts the save timer through StartResetSaveTimer.
        /// </summary>
        private void UserAccessChanged(object sender, PropertyChangedEventArgs e)
        {
            _savingUserAccess = true;
            StartResetSaveTimer();

            // Re-raising UserAccess as a whole makes bindings that go through it re-read nested
            // values, since the reference itself has not changed.
            RaisePropertyChanged("UserAccess");

            RaisePropertyChanged("CanRemoveCongregationFromSharing");
            RaisePropertyChanged("CanDisableApp");
        }
        #endregion

        #region Registration

        public RegistrationKey RegistrationKey
        {
            get => _registrationKey;
            set
            {
                if (_registrationKey != value)
                {
                    _registrationKey = value;
                    RaisePropertyChanged("RegistrationKey");
                    // ProgramStatus is derived from the key, so a new key must refresh it. The
                    // other registration display properties are refreshed through
                    // UpdateRegistration.
                    RaisePropertyChanged("ProgramStatus");
                }
            }
        }

        /// <summary>
        /// Decodes the key file with Config.REGISTRATION_UNLOCK_KEY and turns an untyped key into a
        /// free trial. A key bound to a different email or congregation is replaced by an empty
        /// key. FreeTrialExpiryDate should be set before this runs, because that value is copied
        /// into trial keys.
        /// </summary>
        public (bool success, string message) LoadLocalRegistrationKey()
        {
            try
            {
                var registrationKeyString = FileReader.LoadRegistrationKey();
                if (!string.IsNullOrWhiteSpace(registrationKeyString))
                {
                    RegistrationKey = new RegistrationKey(registrationKeyString, Config.REGISTRATION_UNLOCK_KEY);
                    if (RegistrationKey.Type == RegistrationKeyTypes.None)
                    {
                        // A key that decodes to no type is treated as a free trial that ends on
                        // the currently computed trial expiry date.
                        RegistrationKey.Type = RegistrationKeyTypes.FreeTrial;
                        RegistrationKey.ExpiryDate = FreeTrialExpiryDate;
                    }

                    if (RegistrationKey.Type == RegistrationKeyTypes.Individual || RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                    {
                        // Individual licences are tied to an email address. The comparison ignores
                        // surrounding whitespace but is case-sensitive, and a mismatch discards
                        // the key.
                        if (Settings.Email.Trim() != RegistrationKey.Email.Trim())
                        {
                            WriteErrorLog("LoadLocalRegistrationKey() - INDIVIDUAL DOESN'T MATCH!");
                            RegistrationKey = new RegistrationKey();
                        }
                    }
                    else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze 
                        || RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM
                        || RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver
                        || RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM
                        || RegistrationKey.Type == RegistrationKeyTypes.CongregationGold
                        || RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
                    {
                        // Congregation licences are tied to a congregation ID. The
                        // null-conditional means that with no congregation loaded, the key is only
                        // kept if its CongregationID is null.
                        if (Congregation?.ID != RegistrationKey.CongregationID)
                        {
                            WriteErrorLog("LoadLocalRegistrationKey() - CONGREGATION DOESN'T MATCH!");
                            RegistrationKey =  new RegistrationKey();
                        }
                    }
                }
                else
                {
                    // When no key file exists, the current RegistrationKey object is turned into a
                    // free trial in place instead of being replaced.
                    RegistrationKey.Type = RegistrationKeyTypes.FreeTrial;
                    RegistrationKey.ExpiryDate = FreeTrialExpiryDate;
                }

                // Raises notices for all the registration display properties so the UI reflects
                // the key that was just settled.
                UpdateRegistration();
                return (true, "");
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("LoadLocalRegistrationKey()" + ex.ToString());

                // The stored key is deleted on failure, so the next start begins without a local
                // key instead of failing on the same data again.
                FileWriter.DeleteRegistrationKey();

                var trace = new StackTrace(ex, true);
                // For a StackTrace built from an exception, the last frame is the outermost
                // captured one, usually this method. GetFileLineNumber returns 0 when no debug
                // symbols are present.
                int lineNumber = trace.GetFrame(trace.FrameCount - 1).GetFileLineNumber();

                return (false, "LoadLocalRegistrationKey failed! Line: " + lineNumber + Environment.NewLine
                                + Environment.NewLine
                                + "Please try closing and re-opening New World Scheduler." + Environment.NewLine
                                + Environment.NewLine
                                + ex.ToString());
            }
        }

        /// <summary>
        /// Builds the licence server connector for this object, opens its connection, then asks
        /// RefreshRegistrationKeyAsync for the current key. A failed refresh is logged and returned
        /// with the licence connection error text in front.
        /// </summary>
        public async Task<(bool success, string message)> LoadLicenseServerConnectionAsync()
        {
            try
            {
                // FreeTrialExpiryDate holds the current time only while the connection and refresh
                // run. After a refresh that returns, it is set to DateTime.MinValue whether the
                // refresh succeeded or not. If an exception escapes, it stays at the current time.
                FreeTrialExpiryDate = DateTime.Now;
                LicenseServerConnector = new LicenseServerConnector(this);
                await LicenseServerConnector.CreateLicenseServerConnectionAsync();
                var refreshResult = await RefreshRegistrationKeyAsync();

                FreeTrialExpiryDate = DateTime.MinValue;
                if (!refreshResult.Item1)
                {
                    WriteErrorLog(ProgramUI.ConnectionErrorLicenseMessage + refreshResult.Item2);
                    return (false, ProgramUI.ConnectionErrorLicenseMessage + refreshResult.Item2);
                }
                return (true, "");
            }
            catch (Exception ex)
            {
                WriteErrorLog(ProgramUI.ConnectionErrorLicenseMessage + ex.ToString());
                return (false, ProgramUI.ConnectionErrorLicenseMessage + ex.ToString());
            }
        }
        /// <summary>
        /// Sets FreeTrialExpiryDate from a machine-wide registry value. If the value holds more
        /// than 11 characters, the 8 characters from index 5 are parsed as a yyyyMMdd date, and
        /// TRIAL_PERIOD_DAYS is added.
        /// </summary>
        public void SetFreeTrialExpiry()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\System.net"))
                {
                    if (key != null)
                    {
                        string val = key.GetValue("uid").ToString();
                        if (val.Count() > 11)
                            FreeTrialExpiryDate = DateTime.ParseExact(val.Substring(5, 8), "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(ProgramConstants.TRIAL_PERIOD_DAYS);
                    }
                }
            }
            catch (Exception){ }
        }
        /// <summary>
        /// These properties have no backing fields and are computed from RegistrationKey,
        /// Congregation and DateTime.Now, so bindings only update when they are raised here.
        /// </summary>
        private void UpdateRegistration()
        {
            RaisePropertyChanged("RegistrationStatusText");
            RaisePropertyChanged("RegistrationStatusBackgroundColor");
            RaisePropertyChanged("ExpiryDateText");
            RaisePropertyChanged("ExpiryDateTextColor");
            RaisePropertyChanged("ShowRegistrationFinalWarning");
            RaisePropertyChanged("ShowRegistrationInitialWarning");
            RaisePropertyChanged("ProgramStatus");
        }
        public GetRegistrationKeyResultTypes RefreshRegistrationKeyResult
        {
            get { return _refreshRegistrationKeyResult; }
            set
            {
                if (_refreshRegistrationKeyResult != value)
                {
                    _refreshRegistrationKeyResult = value;
                    RaisePropertyChanged("RefreshRegistrationKeyResult");
                    // The message text is derived from this result, so both notices are raised
                    // together.
                    RaisePropertyChanged("RefreshRegistrationKeyResultMessage");
                }
            }
        }
        public DateTime FreeTrialExpiryDate
        {
            get => _freeTrialExpiryDate;
            set
            {
                if (_freeTrialExpiryDate != value)
                {
                    _freeTrialExpiryDate = value;
                    RaisePropertyChanged("FreeTrialExpiryDate");
                }
            }
        }
        /// <summary>
        /// Gives the label for the licence tier, where each LFM variant shares the label of its
        /// base tier. An untyped key reads as a free trial, or as the circuit overseer label for a
        /// CO export. Unknown types give the literal "Error".
        /// </summary>
        public string RegistrationStatusText
        {
            get
            {
                if (RegistrationKey.Type == RegistrationKeyTypes.None)
                {
                    if (!Congregation.ExportedForCO)
                        return ProgramUI.FreeTrial;
                    else
                        return ProgramUI.CircuitOverseer;
                }
                else if (RegistrationKey.Type == RegistrationKeyTypes.FreeTrial)
                    return ProgramUI.FreeTrial;
                else if (RegistrationKey.Type == RegistrationKeyTypes.Individual || RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                    return ProgramUI.Individual;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze || RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                    return ProgramUI.CongregationBronze;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver || RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                    return ProgramUI.CongregationSilver;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationGold || RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
                    return ProgramUI.CongregationGold;
                return "Error";
            }
        }
        public Brush RegistrationStatusBackgroundColor
        {
            get
            {
                // Only paid tiers get a colour. A free trial or untyped key, and any other type,
                // gets a white background.
                if (RegistrationKey.Type == RegistrationKeyTypes.Individual || RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                    return ProgramConstants.BRUSH_INDIVIDUAL;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze || RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                    return ProgramConstants.BRUSH_BRONZE;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver || RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                    return ProgramConstants.BRUSH_SILVER;
                else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationGold || RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
                    return ProgramConstants.BRUSH_GOLD;
                return Brushes.White;
            }
        }
        /// <summary>
        /// Shows the expiry as a short date in the configured format. A CO export shows the "None"
        /// label instead.
        /// </summary>
        public string ExpiryDateText
        {
            get
            {
                if (Congregation.ExportedForCO)
                    return ProgramUI.None;
                else
                {
                    // TimeSpan.Days truncates toward zero, so a key that expired 12 hours ago
                    // still gives 0 and shows as a plain date, not as expired.
                    var days = (RegistrationKey.ExpiryDate - DateTime.Now).Days;
                    if (days >= 0)
                        return RegistrationKey.ExpiryDate.ToString(Settings.ShortDateFormat);
                    else
                    {
                        // DateTime.MinValue marks a key with no real expiry, so only the Expired
                        // label is shown instead of a meaningless date.
                        if (RegistrationKey.ExpiryDate != DateTime.MinValue)
                            return RegistrationKey.ExpiryDate.ToString(Settings.ShortDateFormat) + " (" + ProgramUI.Expired + ")";
                        else
                            return ProgramUI.Expired;
                    }
                }
            }
        }
        public Brush ExpiryDateTextColor
        {
            get
            {
                if (Congregation.ExportedForCO)
                    return Brushes.Green;
                else
                {
                    // Days left above 30 is green, 8 to 30 is dark orange, and 7 or fewer
                    // (including negative values) is red. For example, an expiry 10 days away is
                    // shown in dark orange.
                    var days = (RegistrationKey.ExpiryDate - DateTime.Now).Days;
                    if (days > 30)
                        return Brushes.Green;
                    else if (days > 7)
                        return Brushes.DarkOrange;
                    else
                        return Brushes.Red;
                }
            }
        }
        public string RefreshRegistrationKeyResultMessage
        {
            get
            {
                // Maps each refresh outcome to user-facing text. Any other value, including the
                // default before a refresh, gives an empty string.
                if (RefreshRegistrationKeyResult == GetRegistrationKeyResultTypes.KeySame)
                    return ProgramUI.RegistrationStatusUpToDate;
                else if (RefreshRegistrationKeyResult == GetRegistrationKeyResultTypes.KeyUpdated)
                    return ProgramUI.RegistrationStatusUpdated;
                else if (RefreshRegistrationKeyResult == GetRegistrationKeyResultTypes.KeyNotFound)
                    return ProgramUI.LicenseNotFound;
                else if (RefreshRegistrationKeyResult == GetRegistrationKeyResultTypes.Error)
                    return ProgramUI.ConnectionError + ": " + ProgramUI.ConnectionErrorLicenseMessage;
                return "";
            }
        }
        public bool ShowRegistrationFinalWarning
        {
            get
            {
                if (Congregation.ExportedForCO)
                    return false;
                else
                {
                    // An expired status always shows the final warning. Otherwise it shows when 7
                    // or fewer whole days remain, so a key expiring in 5 days shows it.
                    if (ProgramStatus == ProgramStatusTypes.Expired)
                        return true;
                    else
                        return (RegistrationKey.ExpiryDate - DateTime.Now).Days <= 7;
                }
            }
        }
        public bool ShowRegistrationInitialWarning
        {
            get
            {
                // The initial warning covers the window the final warning doesn't. With 8 to 30
                // days left it shows, while with 20 days it shows and with 31 it doesn't.
                if (!ShowRegistrationFinalWarning && !Congregation.ExportedForCO)
                    return (RegistrationKey.ExpiryDate - DateTime.Now).Days <= 30;
                return false;
            }
        }

        /// <summary>
        /// A CO export always reports COVersion. Otherwise an unexpired key maps to its tier,
        /// treating LFM variants like their base tier. An expired key, an untyped key, or a key of
        /// any other type falls through to Expired.
        /// </summary>
        public ProgramStatusTypes ProgramStatus
        {
            get
            {
                if (Congregation.ExportedForCO)
                    return ProgramStatusTypes.COVersion;
                else
                {
                    // Uses the same truncating whole-day count as ExpiryDateText, so the two agree
                    // on when a key counts as expired.
                    var days = (RegistrationKey.ExpiryDate - DateTime.Now).Days;
                    if (days >= 0)
                    {
                        if (RegistrationKey.Type == RegistrationKeyTypes.FreeTrial)
                            return ProgramStatusTypes.FreeTrial;
                        else if (RegistrationKey.Type == RegistrationKeyTypes.Individual || RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                            return ProgramStatusTypes.Individual;
                        else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze || RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                            return ProgramStatusTypes.CongregationBronze;
                        else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver || RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                            return ProgramStatusTypes.CongregationSilver;
                        else if (RegistrationKey.Type == RegistrationKeyTypes.CongregationGold || RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
                            return ProgramStatusTypes.CongregationGold;
                    }
                }

                return ProgramStatusTypes.Expired;
            }
        }
        
        #endregion


        #region Data Timestamps

        public DataTimestamps DataTimestamps
        {
            get { return _dataTimestamps; }
            set
            {
                if (_dataTimestamps != value)
                {
                    _dataTimestamps = value;
                    RaisePropertyChanged("DataTimestamps");
                }
            }
        }
        /// <summary>
        /// Runs when any property of the current DataTimestamps changes. It marks the timestamps
        /// for saving and restarts the save timer through StartResetSaveTimer.
        /// </summary>
        private void DataTimestampsChanged(object sender, PropertyChangedEventArgs e)
        {
            _savingDataTimestamps = true;
            StartResetSaveTimer();
        }

        public (bool success, string message) LoadDataTimestamps()
        {
            try
            {
                DataTimestamps = FileReader.LoadDataTimestamps();
                // With no saved file, a fresh DataTimestamps object is used, so that the
                // subscription below and later readers always get an object.
                if (DataTimestamps == null)
                    DataTimestamps = new DataTimestamps();

                DataTimestamps.PropertyChanged += _dataTimestampsChangedEventHandler;

                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadDataTimestamps Error: " + ex);
            }
        }
        #endregion

        #region Congregation Sharing

        public SharingConnector SharingConnector
        {
            get { return _sharingConnector; }
            set
            {
                if (_sharingConnector != value)
                {
                    _sharingConnector = value;
                    RaisePropertyChanged("SharingConnector");
                }
            }
        }
        public SharingConnector1 SharingConnector1
        {
            get { return _sharingConnector1; }
            set
            {
                if (_sharingConnector1 != value)
                {
                    _sharingConnector1 = value;
                    RaisePropertyChanged("SharingConnector1");
                }
            }
        }
        public bool InitialSharingConnectCompleted
        {
            get { return _initialSharingConnectCompleted; }
            set
            {
                if (_initialSharingConnectCompleted != value)
                {
                    _initialSharingConnectCompleted = value;
                    RaisePropertyChanged("InitialSharingConnectCompleted");
                }
            }
        }

        /// <summary>
        /// Gives the configured sharing regions localized display names, looking each one up by ID,
        /// and then creates both connector types. Which connector is used later is decided by
        /// Settings.IsNewSharingServer.
        /// </summary>
        public (bool success, string message) LoadCongregationSharingConnection()
        {
            SharingRegions = Config.SharingRegions;
            // The region name assignments run before the try block, so an exception thrown here is
            // not turned into a failure tuple.
            SharingRegions.Where(x => x.ID == 2).FirstOrDefault().DisplayName = ProgramUI.NorthAmericaCentral;
            SharingRegions.Where(x => x.ID == 1).FirstOrDefault().DisplayName = ProgramUI.NorthAmericaWest;
            SharingRegions.Where(x => x.ID == 7).FirstOrDefault().DisplayName = ProgramUI.NorthAmericaEast;
            SharingRegions.Where(x => x.ID == 5).FirstOrDefault().DisplayName = ProgramUI.EuropeSouthAfrica;
            SharingRegions.Where(x => x.ID == 3).FirstOrDefault().DisplayName = ProgramUI.EuropeNorth;
            SharingRegions.Where(x => x.ID == 8).FirstOrDefault().DisplayName = ProgramUI.AsiaPacific;
            SharingRegions.Where(x => x.ID == 6).FirstOrDefault().DisplayName = ProgramUI.SouthAmerica;

            try
            {
                SharingConnector = new SharingConnector(this);
                SharingConnector1 = new SharingConnector1(this);
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, "LoadCongregationSharingConnection Error: " + ex);
            }
        }

        public ObservableCollection<SharedPerson> SharedPersons
        {
            get { return _sharedPersons; }
            set
            {
                if (_sharedPersons != value)
                {
                    _sharedPersons = value;
                    RaisePropertyChanged("SharedPersons");
                    RaisePropertyChanged("SharedPersonsList");
                }
            }
        }
        public List<SharedPerson> SharedPersonsList
        {
            // Sorting on the boolean puts people pending remote deletion (true) after everyone
            // else. OrderBy is stable, so the original order is kept within each group.
            get { return SharedPersons.OrderBy(x => x.RemotelyDeleteData).ToList(); }
        }

        /// <summary>
        /// Inserts or replaces a person by ID. When the change is local (fromSharing is false), it
        /// queues the shared list to be sent once the delay has passed.
        /// </summary>
        public void AddSharedPerson(SharedPerson sharedPerson, bool fromSharing)
        {
            var existingSharedPerson = SharedPersons.FirstOrDefault(x => x.ID == sharedPerson.ID);
            var existingSharedPersonIndex = SharedPersons.IndexOf(existingSharedPerson);
            // An existing entry is replaced at its index instead of being removed and added again,
            // so the person keeps their position. Both changes go through the dispatcher so the
            // bound collection changes on the UI thread, whatever thread calls this.
            if (existingSharedPersonIndex != -1)
                Application.Current.Dispatcher.Invoke(new Action(() => SharedPersons[existingSharedPersonIndex] = sharedPerson));
            else
                Application.Current.Dispatcher.Invoke(new Action(() => SharedPersons.Add(sharedPerson)));

            // Changes that arrived through sharing are not flagged for sending, so received data
            // is not sent back out.
            if (!fromSharing)
            {
                if (Settings.IsNewSharingServer)
                    SharingConnector1.SendSharedPersons = true;
                else
                    SharingConnector.SendSharedPersons = true;

                StartSendSharedDataTimer();
                // Each local change resets the countdown to the full delay, so several quick edits
                // lead to a single later send.
                _sendSharedDataSeconds = ProgramConstants.SEND_SHARING_DATA_DELAY_SECONDS;
            }

            RaisePropertyChanged("SharedPersons");
            RaisePropertyChanged("SharedPersonsList");
        }
        /// <summary>
        /// Called after a SharedPerson in the collection has been edited in place. It flags the
        /// list for sending on the active server, restarts the delay, and refreshes both collection
        /// bindings.
        /// </summary>
        public void UpdateSharedPerson()
        {
            if (Settings.IsNewSharingServer)
                SharingConnector1.SendSharedPersons = true;
            else
                SharingConnector.SendSharedPersons = true;
            StartSendSharedDataTimer();
            _sendSharedDataSeconds = ProgramConstants.SEND_SHARING_DATA_DELAY_SECONDS;

            RaisePropertyChanged("SharedPersons");
            RaisePropertyChanged("SharedPersonsList");
        }
        /// <summary>
        /// An unknown id does nothing. With remotelyDeleteData, the person stays in the list,
        /// marked for remote deletion, and is sent. Otherwise the person is removed through the
        /// active connector and then from the local collection.
        /// </summary>
        public void RemoveSharedPerson(int id, bool remotelyDeleteData)
        {
            var existingSharedPerson = SharedPersons.FirstOrDefault(x => x.ID == id);
            if (existingSharedPerson != null)
            {
                if (remotelyDeleteData)
                {
                    existingSharedPerson.RemotelyDeleteData = true;
                    existingSharedPerson.Email = ""; //Email is no longer valid and cannot be used.

                    if (Settings.IsNewSharingServer)
                        SharingConnector1.SendSharedPersons = true;
                    else
                        SharingConnector.SendSharedPersons = true;
                    StartSendSharedDataTimer();
                    _sendSharedDataSeconds = ProgramConstants.SEND_SHARING_DATA_DELAY_SECONDS;
                }
                else
                {
                    if (Settings.IsNewSharingServer)
                        SharingConnector1.RemoveSharedPerson(existingSharedPerson);
                    else
                        SharingConnector.RemoveSharedPerson(existingSharedPerson);
                    // Unlike AddSharedPerson, this removal does not go through the dispatcher.
                    SharedPersons.Remove(existingSharedPerson);
                }

                RaisePropertyChanged("SharedPersons");
                RaisePropertyChanged("SharedPersonsList");
            }
        }

        /// <summary>
        /// The setter only raises a notice when a new list is assigned. Adding or removing items on
        /// the existing list raises nothing.
        /// </summary>
        public List<Territory> MapsToUpload
        {
            get { return _mapsToUpload; }
            set
            {
                if (_mapsToUpload != value)
                {
                    _mapsToUpload = value;
                    RaisePropertyChanged("MapsToUpload");
                }
            }
        }
        /// <summary>
        /// Like MapsToUpload, only assigning a new list notifies bindings, while editing the
        /// current list does not.
        /// </summary>
        public List<string> MapsToDelete
        {
            get { return _mapsToDelete; }
            set
            {
                if (_mapsToDelete != value)
                {
                    _mapsToDelete = value;
                    RaisePropertyChanged("MapsToDelete");
                }
            }
        }
        #endregion
    }
}
