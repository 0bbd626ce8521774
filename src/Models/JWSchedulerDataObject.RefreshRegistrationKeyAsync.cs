/*
 * Fetches the current registration key from the license server connector and reconciles it with
 * the key held in memory. When the key changes or is reset, it writes the new key string through
 * FileWriter. Afterwards it calls UpdateRegistration. RefreshRegistrationKeyResult is left holding
 * the final outcome category. The returned tuple tells the caller whether the refresh succeeded
 * and carries any error text.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Net.Http;
using System.Windows.Ink;
using CsvHelper;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views;

namespace JW_Scheduler.Models {
    public partial class JWSchedulerDataObject : ObservableObject {
        #region internal calculations

        /// <summary>
        /// Returns true with the server's error text after a KeyFound, KeyNotFound or unrecognised
        /// outcome. Returns false with a message on an Error outcome, a null connector, a key
        /// construction failure, or any exception, which the outer catch turns into text.
        /// </summary>
        public async Task<(bool, string)> RefreshRegistrationKeyAsync() {
            try {
                var _xscheduleText = "";
                var _errorText = "";

                if (LicenseServerConnector != null) {
                    (RefreshRegistrationKeyResult, _xscheduleText, _errorText) = await LicenseServerConnector.GetRegistrationKeyAsync();

                    switch (RefreshRegistrationKeyResult) {
                        case GetRegistrationKeyResultTypes.KeyFound: {
                                // The key is rebuilt and written only when the server string
                                // differs from the held one; an identical string just becomes
                                // KeySame, with no file write.
                                if (RegistrationKey.KeyString != _xscheduleText) {
                                    try {
                                        // If this constructor throws, the assignment never
                                        // happens, so the previous key stays in place and nothing
                                        // is written.
                                        RegistrationKey = new RegistrationKey(_xscheduleText, Config.REGISTRATION_UNLOCK_KEY);
                                        RefreshRegistrationKeyResult = GetRegistrationKeyResultTypes.KeyUpdated;

                                        FileWriter.WriteRegistrationKey(RegistrationKey.KeyString);

                                    } catch (Exception ex) {
                                        RefreshRegistrationKeyResult = GetRegistrationKeyResultTypes.Error;
                                        _errorText = "Create Registration Key Error: " + ex.ToString();
                                        return (false, _errorText);
                                    }
                                } else {
                                    RefreshRegistrationKeyResult = GetRegistrationKeyResultTypes.KeySame;
                                }
                                break;
                            }
                        case GetRegistrationKeyResultTypes.KeyNotFound: {
                                // Below version 5, a free trial key is requested only if the
                                // trimmed settings email is valid; at version 5 or above, the key
                                // resets to a default RegistrationKey and that is persisted.
                                if (RegistrationKey.KeyVersion < 5) {
                                    if (HelperMethods.EmailAddressValid(Settings.Email.Trim())) {
                                        await LicenseServerConnector.CreateFreeTrialKey(FreeTrialExpiryDate);
                                    }
                                } else {
                                    RegistrationKey = new RegistrationKey();
                                    FileWriter.WriteRegistrationKey(RegistrationKey.KeyString);
                                }
                                break;
                            }
                        case GetRegistrationKeyResultTypes.Error: {
                                // Returning here skips UpdateRegistration, so registration state
                                // is not refreshed after a server error.
                                return (false, _errorText);
                            }
                        default: {
                                break;
                            }
                    }

                    UpdateRegistration();
                    return (true, _errorText);

                } else {
                    return (false, "Please close and re-open NW Scheduler");
                }
            } catch (Exception ex) {
                return (false, "RefreshRegistrationKeyAsync Error: " + ex.ToString());
            }
        }

        #endregion
    }
}
