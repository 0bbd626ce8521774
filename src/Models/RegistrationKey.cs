/*
 * Parses a registration key string into version, expiry date, key type, email and congregation ID,
 * raising change notifications for each. The key is expected as a version prefix and an encrypted
 * part joined by an underscore. The encrypted part is decrypted with the unlock code and split on
 * pipes into date, type, email and congregation ID, in that order. A failed step sets Type to
 * Error with an ErrorMessage, but the later steps still run. LicensedTo then returns Email or
 * CongregationID, depending on the key type.
 */
using System;
using System.Linq;
using MicroMvvm;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System.Globalization;

namespace JW_Scheduler.Models
{
    public class RegistrationKey : ObservableObject
    {
        private string _keyString;
        private int _keyVersion;
        private DateTime _expiryDate;
        private RegistrationKeyTypes _type;
        private string _errorMessage;
        private string _email;
        private string _congregationID;

        /// <summary>
        /// A null or empty keyString leaves every property at its default, as the parameterless
        /// constructor does. KeyString is assigned only after all parsing, so it is set even when
        /// some parts failed.
        /// </summary>
        public RegistrationKey(string keyString, string registrationUnlockCode)
        {
            if (!string.IsNullOrEmpty(keyString))
            {

                //The key is split at the front for key version and the decrypted part for email and type of key
                string keyVersionString = keyString.Split('_')[0]; //Represents the key version
                // Only the first two underscore-separated pieces are used; anything after a second
                // underscore is ignored.
                string keyData = keyString.Split('_')[1]; //Represents the encrypted key part for email and type of key

                //Determine key version
                if (keyVersionString == "JWSv5")
                {
                    // 5 is the only accepted version; any other prefix leaves KeyVersion at 0.
                    KeyVersion = 5;
                }
                else
                {
                    Type = RegistrationKeyTypes.Error;
                    ErrorMessage = "Key Version UNKNOWN ";
                }

                //---Decrypt the key data           
                //Extract key data parts which are seperated by pipes
                var registrationInformationParts = EncryptionHelper.DecryptKey(keyData, registrationUnlockCode, false).Split('|');

                //Extract registraiton key expiry date from the key
                if (DateTime.TryParseExact(registrationInformationParts.First(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expiryDate))
                {
                    // The first pipe part must be exactly eight digits in year, month, day order,
                    // read with the invariant culture. Otherwise ExpiryDate keeps its default
                    // DateTime value.
                    ExpiryDate = expiryDate;
                }
                else
                {
                    Type = RegistrationKeyTypes.Error;
                    ErrorMessage = "ExpiryDate UNKNOWN";
                }

                //Extract registration key type
                var keyType = registrationInformationParts.ElementAtOrDefault(1);
                // Matching is exact and case-sensitive. A missing second part gives null, which
                // matches nothing and ends as Error.
                if (keyType == "FREE_TRIAL")
                {
                    Type = RegistrationKeyTypes.FreeTrial;
                }
                else if (keyType == "INDIVIDUAL")
                {
                    Type = RegistrationKeyTypes.Individual;
                }
                else if (keyType == "INDIVIDUAL_LFM")
                {
                    Type = RegistrationKeyTypes.IndividualLFM;
                }
                else if (keyType == "CONGREGATION_BRONZE")
                {
                    Type = RegistrationKeyTypes.CongregationBronze;
                }
                else if (keyType == "CONGREGATION_BRONZE_LFM")
                {
                    Type = RegistrationKeyTypes.CongregationBronzeLFM;
                }
                else if (keyType == "CONGREGATION_SILVER")
                {
                    Type = RegistrationKeyTypes.CongregationSilver;
                }
                else if (keyType == "CONGREGATION_SILVER_LFM")
                {
                    Type = RegistrationKeyTypes.CongregationSilverLFM;
                }
                else if (keyType == "CONGREGATION_GOLD")
                {
                    Type = RegistrationKeyTypes.CongregationGold;
                }
                else if (keyType == "CONGREGATION_GOLD_LFM")
                {
                    Type = RegistrationKeyTypes.CongregationGoldLFM;
                }
                //OLD KEYS (Backwards compatability with keys that already exist)
                else if (keyType == "INDIVIDUAL_FREE")
                {
                    // Older names map onto current tiers: STANDARD to Bronze and PREMIUM to
                    // Silver, with both the _FREE and _LFM forms going to the LFM tier. For
                    // example, CONGREGATION_PREMIUM_FREE becomes CongregationSilverLFM, and
                    // INDIVIDUAL_FREE becomes IndividualLFM.
                    Type = RegistrationKeyTypes.IndividualLFM;
                }
                else if (keyType == "CONGREGATION_STANDARD")
                {
                    Type = RegistrationKeyTypes.CongregationBronze;
                }
                else if (keyType == "CONGREGATION_STANDARD_LFM")
                {
                    Type = RegistrationKeyTypes.CongregationBronzeLFM;
                }
                else if (keyType == "CONGREGATION_STANDARD_FREE")
                {
                    Type = RegistrationKeyTypes.CongregationBronzeLFM;
                }
                else if (keyType == "CONGREGATION_PREMIUM")
                {
                    Type = RegistrationKeyTypes.CongregationSilver;
                }
                else if (keyType == "CONGREGATION_PREMIUM_LFM")
                {
                    Type = RegistrationKeyTypes.CongregationSilverLFM;
                }
                else if (keyType == "CONGREGATION_PREMIUM_FREE")
                {
                    Type = RegistrationKeyTypes.CongregationSilverLFM;
                }
                else
                {
                    Type = RegistrationKeyTypes.Error;
                    ErrorMessage = "Key Type UNKNOWN";
                }

                //Extract email to which the registration key was sent to
                Email = registrationInformationParts.ElementAtOrDefault(2);

                //Extract Congregation ID for Congregation key types
                CongregationID = registrationInformationParts.ElementAtOrDefault(3);

                // Email and CongregationID above are null when the decrypted text has fewer than
                // three or four parts.
                KeyString = keyString;
            }
        }

        public RegistrationKey() { }

        public string KeyString { get => _keyString; set { if (_keyString != value) { _keyString = value; RaisePropertyChanged("KeyString"); } } }

        public int KeyVersion { get => _keyVersion; set { if (_keyVersion != value) { _keyVersion = value; RaisePropertyChanged("KeyVersion"); } } }

        public DateTime ExpiryDate { get => _expiryDate; set { if (_expiryDate != value) { _expiryDate = value; RaisePropertyChanged("ExpiryDate"); } } }

        /// <summary>
        /// Type, Email and CongregationID each also raise LicensedTo, since that value is computed
        /// from them.
        /// </summary>
        public RegistrationKeyTypes Type { get => _type; set { if (_type != value) { _type = value; RaisePropertyChanged("Type"); RaisePropertyChanged("LicensedTo"); } } }

        public string ErrorMessage { get => _errorMessage; set { if (_errorMessage != value) { _errorMessage = value; RaisePropertyChanged("ErrorMessage"); } } }

        public string Email { get => _email; set { if (_email != value) { _email = value; RaisePropertyChanged("Email"); RaisePropertyChanged("LicensedTo"); } } }

        public string CongregationID { get => _congregationID; set { if (_congregationID != value) { _congregationID = value; RaisePropertyChanged("CongregationID"); RaisePropertyChanged("LicensedTo"); } } }

        /// <summary>
        /// Individual and IndividualLFM keys return Email, and the six congregation tiers return
        /// CongregationID. FreeTrial, Error and any other type return an empty string. Left out of
        /// JSON because it is derived.
        /// </summary>
        [JsonIgnore]
        public string LicensedTo { get { if (Type == RegistrationKeyTypes.Individual || Type == RegistrationKeyTypes.IndividualLFM) { return Email; } else if (Type == RegistrationKeyTypes.CongregationBronze || Type == RegistrationKeyTypes.CongregationBronzeLFM || Type == RegistrationKeyTypes.CongregationSilver || Type == RegistrationKeyTypes.CongregationSilverLFM || Type == RegistrationKeyTypes.CongregationGold || Type == RegistrationKeyTypes.CongregationGoldLFM) { return CongregationID; } else { return ""; } } }
    }
}
