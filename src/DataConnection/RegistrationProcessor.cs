/*
 * Holds the program's licence state and derives display values from it. A key string, read from a
 * local file by LoadLocalRegistrationKey or fetched from the license server by
 * RefreshRegistrationKeyAsync, goes to ProcessRegistrationKey. That method splits off a version
 * prefix, decrypts the payload, splits it on '|' into expiry date, type, email and congregation
 * ID, and checks the holder against the current settings or congregation. On failure it leaves
 * RegistrationType as Error and erases the stored key. Status text, colours, warnings and
 * ProgramStatus are worked out on each read from RegistrationType, RegistrationExpiryDate and the
 * congregation's ExportedForCO flag, and UpdateRegistration raises change notifications so bound
 * views re-read them.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace JW_Scheduler.DataConnection
{
    public class RegistrationProcessor : ObservableObject
    {
        /// <summary>
        /// Created by LoadLicenseServerConnectionAsync; while it is null,
        /// RefreshRegistrationKeyAsync only reports that it cannot connect, and
        /// ProcessRegistrationKey skips asking for a new free trial key.
        /// </summary>
        public LicenseServerConnector LicenseServerConnector;

        public RegistrationProcessor(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Shared object that supplies the UI strings, settings, congregation, file reader and
        /// writer, and the config holding the unlock key used for decryption.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        RegistrationKeyTypes _registrationType;
        /// <summary>
        /// The setter also notifies LicensedTo, because LicensedTo picks the email or the
        /// congregation ID according to this value.
        /// </summary>
        public RegistrationKeyTypes RegistrationType
        {
            get { return _registrationType; }
            set
            {
                if (_registrationType != value)
                {
                    _registrationType = value;
                    RaisePropertyChanged(nameof(RegistrationType));
                    RaisePropertyChanged(nameof(LicensedTo));
                }
            }
        }

        DateTime _registrationExpiryDate;
        public DateTime RegistrationExpiryDate
        {
            get { return _registrationExpiryDate; }
            set
            {
                if (_registrationExpiryDate != value)
                {
                    _registrationExpiryDate = value;
                    RaisePropertyChanged(nameof(RegistrationExpiryDate));
                }
            }
        }

        /// <summary>
        /// In-memory copy of the last key loaded from the local file; RefreshRegistrationKeyAsync
        /// compares the server's key to it, so an identical key is neither saved nor processed
        /// again, and ClearRegistrationKey resets it to empty.
        /// </summary>
        private string _registrationKeyString = "";

        private string _licensedToEmail = "";
        public string LicensedToEmail
        {
            get { return _licensedToEmail; }
            set
            {
                if (_licensedToEmail != value)
                {
                    _licensedToEmail = value;
                    RaisePropertyChanged(nameof(LicensedToEmail));
                    RaisePropertyChanged(nameof(LicensedTo));
                }
            }
        }

        private string _licensedToCongregationID = "";
        public string LicensedToCongregationID
        {
            get { return _licensedToCongregationID; }
            set
            {
                if (_licensedToCongregationID != value)
                {
                    _licensedToCongregationID = value;
                    RaisePropertyChanged(nameof(LicensedToCongregationID));
                    RaisePropertyChanged(nameof(LicensedTo));
                }
            }
        }

        /// <summary>
        /// The two individual types give the email, the six congregation types give the
        /// congregation ID, and any other type (such as FreeTrial or Error) gives an empty string.
        /// </summary>
        public string LicensedTo
        {
            get
            {
                if (RegistrationType == RegistrationKeyTypes.Individual || RegistrationType == RegistrationKeyTypes.IndividualLFM)
                {
                    return LicensedToEmail;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationBronze || RegistrationType == RegistrationKeyTypes.CongregationBronzeLFM || RegistrationType == RegistrationKeyTypes.CongregationSilver || RegistrationType == RegistrationKeyTypes.CongregationSilverLFM || RegistrationType == RegistrationKeyTypes.CongregationGold || RegistrationType == RegistrationKeyTypes.CongregationGoldLFM)
                {
                    return LicensedToCongregationID;
                }

                return "";
            }
        }

        DateTime _freeTrialExpiryDate;
        public DateTime FreeTrialExpiryDate
        {
            get { return _freeTrialExpiryDate; }
            set
            {
                if (_freeTrialExpiryDate != value)
                {
                    _freeTrialExpiryDate = value;
                    RaisePropertyChanged(nameof(FreeTrialExpiryDate));
                }
            }
        }

        private string _errorMessage = "";
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// Reads the "uid" value under the LocalMachine registry key, takes the eight characters
        /// starting at index 5 as a yyyyMMdd date, and sets FreeTrialExpiryDate to that date plus
        /// ProgramConstants.TRIAL_PERIOD_DAYS.
        /// </summary>
        public void SetFreeTrialExpiryDate()
        {
            // A missing key leaves the date alone, and a missing value or an unparsable date
            // throws into the empty catch; in every such case FreeTrialExpiryDate keeps its
            // earlier value, which is DateTime.MinValue if it was never set.
            try
            {
                using (var userRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\System.net"))
                {
                    if (userRegKey is not null)
                    {
                        string regUID = userRegKey.GetValue("uid").ToString();

                        if (regUID.Count() > 11)
                        {
                            FreeTrialExpiryDate = DateTime.ParseExact(regUID.Substring(5, 8), "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(ProgramConstants.TRIAL_PERIOD_DAYS);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Validates a key and sets RegistrationType, RegistrationExpiryDate, LicensedToEmail,
        /// LicensedToCongregationID and ErrorMessage from it. It does not raise the derived status
        /// properties itself, so callers follow it with UpdateRegistration.
        /// </summary>
        public void ProcessRegistrationKey(string keyString)
        {
            // All state is reset first so that any early return below leaves the Error type with
            // no date or holder left over from an earlier key.
            RegistrationType = RegistrationKeyTypes.Error;
            LicensedToEmail = LicensedToCongregationID = ErrorMessage = "";
            RegistrationExpiryDate = DateTime.MinValue;

            if (string.IsNullOrEmpty(keyString))
            {
                ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Registration Key missing.";
                ClearRegistrationKey();
                return;
            }

            // The key has the form prefix_payload. Only the first two parts are read, so anything
            // after a second '_' is ignored.
            var wholePollingObjectList = keyString.Split('_');
            string pollingObjectKey = wholePollingObjectList[0];
            string wholePollingObjectData = wholePollingObjectList[1];

            int keyVersion = 0;

            // Only the JWSv5 and JWSv6 prefixes are accepted; any other prefix is reported as too
            // old and the stored key is erased.
            if (pollingObjectKey == "JWSv5")
            {
                keyVersion = 5;
            }
            else if (pollingObjectKey == "JWSv6")
            {
                keyVersion = 6;
            }
            else
            {
                ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Registration Key too old.";
                ClearRegistrationKey();
                return;
            }

            string encryptedRegistrationString = "";
            if (keyVersion == 6)
            {
                // use new Argon2id and AES-256 decryption for v6
                encryptedRegistrationString = EncryptionHelper.DecryptArgon2idAES256(wholePollingObjectData, JWSchedulerDataObject.Config.REGISTRATION_UNLOCK_KEY);
            }
            else
            {
                // else try and use the old 5.x decryption first, 
                // then try the new Argon2id and AES-256 decryption for v6
                try
                {
                    // The final argument is passed as false. A v5 key falls back to the
                    // Argon2id/AES-256 routine both when the old routine returns the
                    // UNABLE_TO_DECRYPT sentinel and when it throws.
                    encryptedRegistrationString = EncryptionHelper.DecryptKey(wholePollingObjectData, JWSchedulerDataObject.Config.REGISTRATION_UNLOCK_KEY, false);
                    if (encryptedRegistrationString == "UNABLE_TO_DECRYPT")
                    {
                        // something went wrong with 5.x decryption, so use new Argon2id and AES-256 decryption for v6
                        encryptedRegistrationString = EncryptionHelper.DecryptArgon2idAES256(wholePollingObjectData, JWSchedulerDataObject.Config.REGISTRATION_UNLOCK_KEY);
                    }
                }
                catch
                {
                    // something went wrong, so use new Argon2id and AES-256 decryption for v6
                    encryptedRegistrationString = EncryptionHelper.DecryptArgon2idAES256(wholePollingObjectData, JWSchedulerDataObject.Config.REGISTRATION_UNLOCK_KEY);
                }
            }

            // Every decryption path signals failure either with the UNABLE_TO_DECRYPT sentinel or
            // with an empty string, so both are treated as a corrupted key.
            if (encryptedRegistrationString == "UNABLE_TO_DECRYPT" || encryptedRegistrationString == "")
            {
                ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": " + JWSchedulerDataObject.ProgramUI.RegistrationKeyCorrupted;

                // error with key, create a new free trial key
                if (this.LicenseServerConnector is not null)
                {
                    // The server is asked for a free trial key ending on FreeTrialExpiryDate, so
                    // SetFreeTrialExpiryDate needs to have run beforehand. The call is not
                    // awaited, so clearing and returning go ahead at once.
                    this.LicenseServerConnector.CreateFreeTrialKey(FreeTrialExpiryDate);
                }
                ClearRegistrationKey();
                return;
            }

            // Payload fields by position: 0 is the expiry date as yyyyMMdd, 1 is the type name, 2
            // is the licensed email, and 3 is the congregation ID. For example,
            // "<date>|CONGREGATION_GOLD||<id>" gives an empty email and a congregation licence.
            string[] wholeData = encryptedRegistrationString.Split('|');

            // The date must match yyyyMMdd exactly under the invariant culture; otherwise the key
            // is rejected and erased.
            if (DateTime.TryParseExact(wholeData.First(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expiryDate))
            {
                RegistrationExpiryDate = expiryDate;
            }
            else
            {
                ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Expiry Date UNKNOWN";
                ClearRegistrationKey();
                return;
            }

            // ElementAtOrDefault gives null when the payload has no second field, and null matches
            // none of the names below, so it ends in the unknown-type error.
            var registrationType = wholeData.ElementAtOrDefault(1);
            if (registrationType == "FREE_TRIAL")
            {
                // A free trial key is not checked against any email or congregation below.
                RegistrationType = RegistrationKeyTypes.FreeTrial;
            }
            else if (registrationType == "INDIVIDUAL")
            {
                RegistrationType = RegistrationKeyTypes.Individual;
            }
            else if (registrationType == "INDIVIDUAL_LFM")
            {
                RegistrationType = RegistrationKeyTypes.IndividualLFM;
            }
            else if (registrationType == "CONGREGATION_BRONZE")
            {
                RegistrationType = RegistrationKeyTypes.CongregationBronze;
            }
            else if (registrationType == "CONGREGATION_BRONZE_LFM")
            {
                RegistrationType = RegistrationKeyTypes.CongregationBronzeLFM;
            }
            else if (registrationType == "CONGREGATION_SILVER")
            {
                RegistrationType = RegistrationKeyTypes.CongregationSilver;
            }
            else if (registrationType == "CONGREGATION_SILVER_LFM")
            {
                RegistrationType = RegistrationKeyTypes.CongregationSilverLFM;
            }
            else if (registrationType == "CONGREGATION_GOLD")
            {
                RegistrationType = RegistrationKeyTypes.CongregationGold;
            }
            else if (registrationType == "CONGREGATION_GOLD_LFM")
            {
                RegistrationType = RegistrationKeyTypes.CongregationGoldLFM;
            }
            else
            {
                ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Registration Type UNKNOWN";
                ClearRegistrationKey();
                return;
            }

            // Fields absent from the payload become null rather than empty.
            LicensedToEmail = wholeData.ElementAtOrDefault(2);

            LicensedToCongregationID = wholeData.ElementAtOrDefault(3);

            if (RegistrationType == RegistrationKeyTypes.Individual || RegistrationType == RegistrationKeyTypes.IndividualLFM)
            {
                // The comparison ignores case and surrounding spaces, so " Name@Host " matches
                // "name@host".
                if (JWSchedulerDataObject.Settings.Email.ToLower().Trim() != LicensedToEmail.ToLower().Trim())
                {
                    RegistrationType = RegistrationKeyTypes.Error;
                    ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Individual License doesn't match this person.";
                }

            }
            else if (RegistrationType == RegistrationKeyTypes.CongregationBronze || RegistrationType == RegistrationKeyTypes.CongregationBronzeLFM || RegistrationType == RegistrationKeyTypes.CongregationSilver || RegistrationType == RegistrationKeyTypes.CongregationSilverLFM || RegistrationType == RegistrationKeyTypes.CongregationGold || RegistrationType == RegistrationKeyTypes.CongregationGoldLFM)
            {
                // A null Congregation yields a null ID, which differs from any non-null licensed
                // ID and so fails the match.
                if (JWSchedulerDataObject.Congregation?.ID != LicensedToCongregationID)
                {
                    RegistrationType = RegistrationKeyTypes.Error;
                    ErrorMessage = JWSchedulerDataObject.ProgramUI.Error + ": Congregation License doesn't match this congregation.";
                }
            }

            // On a holder mismatch the expiry date and holder fields stay set for display, but the
            // type is Error and the stored key is erased.
            if (RegistrationType == RegistrationKeyTypes.Error)
            {
                ClearRegistrationKey();
            }
        }

        /// <summary>
        /// Writes an empty key to the local store and clears the in-memory copy, so the next
        /// refresh treats any key from the server as changed and processes it.
        /// </summary>
        private void ClearRegistrationKey()
        {
            JWSchedulerDataObject.FileWriter.WriteRegistrationKey("");
            _registrationKeyString = "";
        }

        /// <summary>
        /// Method to be used when the computer used is offline. Checks to see if the License Key is stored offline.
        /// </summary>
        public (bool success, string message) LoadLocalRegistrationKey()
        {
            // A file that is empty or holds only whitespace is treated as a free trial that ends
            // on FreeTrialExpiryDate. The method always returns (true, "").
            _registrationKeyString = JWSchedulerDataObject.FileReader.LoadRegistrationKey();
            if (!string.IsNullOrWhiteSpace(_registrationKeyString))
            {
                ProcessRegistrationKey(_registrationKeyString);
            }
            else
            {
                RegistrationType = RegistrationKeyTypes.FreeTrial;
                RegistrationExpiryDate = FreeTrialExpiryDate;
            }

            // The status properties have no backing fields, so listeners must be told to re-read
            // them after the type or date changes.
            UpdateRegistration();

            return (true, "");
        }

        /// <summary>
        /// Method to be used when the computer used is connected to the internet. Tries to create a connecction to the Key Server and retrieves the registration key.
        /// </summary>
        public async Task<(bool Success, string Message)> LoadLicenseServerConnectionAsync()
        {
            // see if client can create a connection 
            // to key server and retrieve registration key

            try
            {
                // Each call replaces any earlier connector.
                LicenseServerConnector = new LicenseServerConnector(JWSchedulerDataObject);

                // retrieve the latest registration key --
                // save it locally if it has changed
                await LicenseServerConnector.CreateLicenseServerConnectionAsync();
                await RefreshRegistrationKeyAsync();
                // ProgramStatus is read after the refresh, so the server receives the status
                // worked out from the key that was just processed.
                await LicenseServerConnector.UpdateProgramStatus(ProgramStatus, RegistrationExpiryDate);

                return (true, "");
            }
            catch (Exception ex)
            {
                // The message carries the whole exception text, including its stack trace.
                return (false, "LoadLicenseServerConnection Error: " + ex);
            }
        }

        /// <summary>
        /// Fetches the key from the server, requests a free trial when none exists yet, and saves
        /// and processes the key when it differs from the local copy. Errors end up in
        /// ErrorMessage; this method never throws to its caller.
        /// </summary>
        public async Task RefreshRegistrationKeyAsync()
        {
            // to check to see if license is still valid:
            // 1. retrieve the registration key from the license server
            // -- if there is none, create a Free Trial registration key
            // -------- and retrieve it again
            // 2. if the retrieved key doesn't match the local one:
            // -------- save it locally and process it

            try
            {
                // The method returns here without calling UpdateRegistration.
                if (this.LicenseServerConnector == null)
                {
                    ErrorMessage = "Cannot connect to License Server";
                    return;
                }
                else
                {
                    // retrieve the latest registration key
                    (_, string registrationKeyString, string registrationKeyError) = await LicenseServerConnector.GetRegistrationKeyAsync();

                    // An empty key together with an empty error is the server's way of saying that
                    // no key exists yet.
                    if (registrationKeyString == "" && registrationKeyError == "")
                    {
                        // means there is no key yet -- fresh install

                        // first add a free trial registration
                        if (HelperMethods.EmailAddressValid(JWSchedulerDataObject.Settings.Email.Trim()))
                        {
                            // create a free trial registration key
                            await LicenseServerConnector.CreateFreeTrialKey(FreeTrialExpiryDate);

                            // try to retrieve again
                            (_, registrationKeyString, registrationKeyError) = await LicenseServerConnector.GetRegistrationKeyAsync();
                            // The free trial request is made only for an email that passes
                            // HelperMethods.EmailAddressValid.
                            if (registrationKeyString == "" && registrationKeyError == "")
                            {
                                // still no key after creating the free trial
                                ErrorMessage = "Could not retrieve registration key after creating free trial.";
                            }
                        }
                        else
                        {
                            ErrorMessage = "Cannot create Free Trial. Email is invalid.";
                        }
                    }

                    // A server error takes priority. The local key and the current registration
                    // state stay as they were, and only ErrorMessage changes.
                    if (!string.IsNullOrEmpty(registrationKeyError))
                    {
                        ErrorMessage = registrationKeyError;
                    }
                    else if (!string.IsNullOrEmpty(registrationKeyString))
                    {
                        // A key identical to the one last loaded is not processed again, so the
                        // state from the earlier processing remains in force.
                        if (registrationKeyString != _registrationKeyString)
                        {
                            // registration key has changed -- save it
                            JWSchedulerDataObject.FileWriter.WriteRegistrationKey(registrationKeyString);

                            ProcessRegistrationKey(registrationKeyString);
                        }
                    }
                }

                // This runs after every path through the try block except the null-connector
                // return, so bound views refresh even when only ErrorMessage changed.
                UpdateRegistration();
            }
            catch (Exception ex)
            {
                // An exception here overwrites any ErrorMessage set earlier in this method and
                // skips UpdateRegistration.
                ErrorMessage = "RefreshRegistrationKeyAsync Error: " + ex.ToString();
            }
        }

        /// <summary>
        /// Raises change notifications for every computed status property. The property setters do
        /// not raise these, so this call must follow any change to the type or the date.
        /// </summary>
        private void UpdateRegistration()
        {
            RaisePropertyChanged(nameof(RegistrationStatusText));
            RaisePropertyChanged(nameof(RegistrationStatusBackgroundColor));
            RaisePropertyChanged(nameof(ExpiryDateText));
            RaisePropertyChanged(nameof(ExpiryDateTextColor));
            RaisePropertyChanged(nameof(ShowRegistrationFinalWarning));
            RaisePropertyChanged(nameof(ShowRegistrationInitialWarning));
            RaisePropertyChanged(nameof(ProgramStatus));
        }

        /// <summary>
        /// The Error type is labelled as a free trial, or as the circuit overseer version when the
        /// congregation is ExportedForCO. Tier variants with and without LFM share one label.
        /// </summary>
        public string RegistrationStatusText
        {
            get
            {
                if (RegistrationType == RegistrationKeyTypes.Error)
                {
                    if (!JWSchedulerDataObject.Congregation.ExportedForCO)
                    {
                        return JWSchedulerDataObject.ProgramUI.FreeTrial;
                    }
                    else
                    {
                        return JWSchedulerDataObject.ProgramUI.CircuitOverseer;
                    }
                }
                else if (RegistrationType == RegistrationKeyTypes.FreeTrial)
                {
                    return JWSchedulerDataObject.ProgramUI.FreeTrial;
                }
                else if (RegistrationType == RegistrationKeyTypes.Individual || RegistrationType == RegistrationKeyTypes.IndividualLFM)
                {
                    return JWSchedulerDataObject.ProgramUI.Individual;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationBronze || RegistrationType == RegistrationKeyTypes.CongregationBronzeLFM)
                {
                    return JWSchedulerDataObject.ProgramUI.CongregationBronze;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationSilver || RegistrationType == RegistrationKeyTypes.CongregationSilverLFM)
                {
                    return JWSchedulerDataObject.ProgramUI.CongregationSilver;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationGold || RegistrationType == RegistrationKeyTypes.CongregationGoldLFM)
                {
                    return JWSchedulerDataObject.ProgramUI.CongregationGold;
                }
                else
                {
                    return "Error";
                }
            }
        }

        /// <summary>
        /// FreeTrial, Error and any other type not listed get a white background.
        /// </summary>
        public Brush RegistrationStatusBackgroundColor
        {
            get
            {
                if (RegistrationType == RegistrationKeyTypes.Individual || RegistrationType == RegistrationKeyTypes.IndividualLFM)
                {
                    return ProgramConstants.BRUSH_INDIVIDUAL;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationBronze || RegistrationType == RegistrationKeyTypes.CongregationBronzeLFM)
                {
                    return ProgramConstants.BRUSH_BRONZE;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationSilver || RegistrationType == RegistrationKeyTypes.CongregationSilverLFM)
                {
                    return ProgramConstants.BRUSH_SILVER;
                }
                else if (RegistrationType == RegistrationKeyTypes.CongregationGold || RegistrationType == RegistrationKeyTypes.CongregationGoldLFM)
                {
                    return ProgramConstants.BRUSH_GOLD;
                }
                else
                {
                    return Brushes.White;
                }
            }
        }

        /// <summary>
        /// TimeSpan.Days truncates toward zero, so an expiry up to one day in the past gives 0 and
        /// still shows the plain date; for example, 20 hours past gives -0.83 days, which truncates
        /// to 0. An unset date (MinValue) shows only the Expired label.
        /// </summary>
        public string ExpiryDateText
        {
            get
            {
                if (JWSchedulerDataObject.Congregation.ExportedForCO)
                {
                    return JWSchedulerDataObject.ProgramUI.None;
                }
                else
                {
                    int daysLeft = (RegistrationExpiryDate - DateTime.Now).Days;
                    if (daysLeft >= 0)
                    {
                        return RegistrationExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                    else
                    {
                        if (RegistrationExpiryDate != DateTime.MinValue)
                        {
                            return RegistrationExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + JWSchedulerDataObject.ProgramUI.Expired + ")";
                        }
                        else
                        {
                            return JWSchedulerDataObject.ProgramUI.Expired;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Thresholds by whole days left: more than 30 is green, 8 to 30 is dark orange, and 7 or
        /// fewer, including any expired date, is red. For example, 31 days gives green and 30 gives
        /// orange.
        /// </summary>
        public Brush ExpiryDateTextColor
        {
            get
            {
                if (JWSchedulerDataObject.Congregation.ExportedForCO)
                {
                    return Brushes.Green;
                }
                else
                {
                    int daysLeft = (RegistrationExpiryDate - DateTime.Now).Days;
                    if (daysLeft > 30)
                    {
                        return Brushes.Green;
                    }
                    else if (daysLeft > 7)
                    {
                        return Brushes.DarkOrange;
                    }
                    else
                    {
                        return Brushes.Red;
                    }
                }
            }
        }

        /// <summary>
        /// The final warning shows when the status is Unregistered or when 7 or fewer whole days
        /// remain, which includes expired and unset dates. It never shows for an ExportedForCO
        /// congregation.
        /// </summary>
        public bool ShowRegistrationFinalWarning
        {
            get
            {
                if (!JWSchedulerDataObject.Congregation.ExportedForCO)
                {
                    if (ProgramStatus == ProgramStatusTypes.Unregistered)
                    {
                        return true;
                    }

                    int daysLeft = (RegistrationExpiryDate - DateTime.Now).Days;
                    return (daysLeft <= 7);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This applies only when the final warning is off, so it covers 8 to 30 days left; for
        /// example, 15 days shows this warning and 5 days shows the final one instead.
        /// </summary>
        public bool ShowRegistrationInitialWarning
        {
            get
            {
                if (!ShowRegistrationFinalWarning && !JWSchedulerDataObject.Congregation.ExportedForCO)
                {
                    int daysLeft = (RegistrationExpiryDate - DateTime.Now).Days;
                    return (daysLeft <= 30);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A date counts as current when whole days left is 0 or more. The Error type, or any type
        /// not listed, falls through to Expired even with a future date; for example, Individual
        /// with 10 days left gives Individual, while Error with 10 days left gives Expired.
        /// </summary>
        public ProgramStatusTypes ProgramStatus
        {
            get
            {
                if (JWSchedulerDataObject.Congregation.ExportedForCO)
                {
                    return ProgramStatusTypes.COVersion;
                }
                else
                {
                    if ((RegistrationExpiryDate - DateTime.Now).Days >= 0)
                    {
                        if (RegistrationType == RegistrationKeyTypes.FreeTrial)
                        {
                            return ProgramStatusTypes.FreeTrial;
                        }
                        else if (RegistrationType == RegistrationKeyTypes.Individual || RegistrationType == RegistrationKeyTypes.IndividualLFM)
                        {
                            return ProgramStatusTypes.Individual;
                        }
                        else if (RegistrationType == RegistrationKeyTypes.CongregationBronze || RegistrationType == RegistrationKeyTypes.CongregationBronzeLFM)
                        {
                            return ProgramStatusTypes.CongregationBronze;
                        }
                        else if (RegistrationType == RegistrationKeyTypes.CongregationSilver || RegistrationType == RegistrationKeyTypes.CongregationSilverLFM)
                        {
                            return ProgramStatusTypes.CongregationSilver;
                        }
                        else if (RegistrationType == RegistrationKeyTypes.CongregationGold || RegistrationType == RegistrationKeyTypes.CongregationGoldLFM)
                        {
                            return ProgramStatusTypes.CongregationGold;
                        }
                    }
                    return ProgramStatusTypes.Expired;
                }
            }
        }
    }
}
